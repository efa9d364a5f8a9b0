// Stand-in for UnityEngine.ParticleSystem (Unity cannot run here): nothing is drawn. Play and Stop switch it on and
// off; Emit adds particles that live for startLifetime seconds of game time and are then gone; the game can read
// and rewrite the live particles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public Color startColor { get; set; } = Color.white;
        public float startLifetime { get; set; } = 5f;

        [NonSerialized]
        private bool playing;
        [NonSerialized]
        private List<Particle> particles = new List<Particle>();
        [NonSerialized]
        private float agedAt;

        public bool isPlaying
        {
            get { return playing; }
        }

        public int particleCount
        {
            get
            {
                Age();
                return particles.Count;
            }
        }

        public void Play()
        {
            // This only sets the flag and emits nothing, while Unity starts emitting at the rate
            // set in the emission module.
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Emit(int count)
        {
            Age();
            for (int i = 0; i < count; i++)
            {
                // New particles all start at the origin and take no startColor, while Unity places
                // them by its shape module.
                particles.Add(new Particle { position = Vector3.zero, remainingLifetime = startLifetime });
            }
        }

        public int GetParticles(Particle[] particles)
        {
            Age();
            int count = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, count);
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            Age();
            this.particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
            {
                if (particles[i].remainingLifetime > 0f)
                {
                    this.particles.Add(particles[i]);
                }
            }
        }

        private void Age()
        {
            float elapsed = Time.time - agedAt;
            agedAt = Time.time;
            if (elapsed <= 0f)
            {
                return;
            }
            for (int i = 0; i < particles.Count; i++)
            {
                Particle p = particles[i];
                p.remainingLifetime -= elapsed;
                particles[i] = p;
            }
            particles.RemoveAll(p => p.remainingLifetime <= 0f);
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float remainingLifetime { get; set; }
        }
    }
}
