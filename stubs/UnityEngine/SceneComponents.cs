// Not part of Unity: the stand-in's list of every component of one kind that was made (colliders, bodies,
// cameras, raycasters), so physics, cameras and events need not search every object of the scene.
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class SceneComponents<T> where T : Component
    {
        private readonly List<T> made = new List<T>();

        public void Add(T component)
        {
            made.Add(component);
        }

        /// <summary>The ones on active objects of the scene, in the order they were made; prefabs are left out.</summary>
        public List<T> Active()
        {
            made.RemoveAll(c => c.destroyed);
            List<T> active = new List<T>();
            foreach (T c in made)
            {
                GameObject go = c.gameObject;
                if (!ReferenceEquals(go, null) && go.inScene && go.activeInHierarchy)
                {
                    active.Add(c);
                }
            }
            return active;
        }
    }
}
