// Stand-in for UnityEngine.Animator and AnimatorStateInfo (Unity cannot run here): nothing is animated. The
// animator keeps the parameters the game sets and the state it last played; a state's fullPathHash is
// StringToHash("Base." + state). What the animator controller would hold is set by the host: the state the
// animator starts in, how long each one-shot state plays before it goes back to that state (a state with no
// length loops until another is played), the state each trigger leads to, and the animation event (a message to
// the animator's object) that a state's clip sends at its end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string defaultState;
        public Dictionary<string, float> stateLengths = new Dictionary<string, float>();
        public Dictionary<string, string> triggerStates = new Dictionary<string, string>();
        public Dictionary<string, string> stateEvents = new Dictionary<string, string>();

        private static readonly List<Animator> waitingForEvent = new List<Animator>();

        static Animator()
        {
            Engine.EarlyUpdate += SendEndEvents;
        }

        private static void SendEndEvents()
        {
            foreach (Animator animator in waitingForEvent.ToArray())
            {
                string ended = animator.state;
                if (animator != null && animator.currentState == ended)
                {
                    continue;
                }
                waitingForEvent.Remove(animator);
                string message;
                if (animator != null && ended != null && animator.gameObject.activeInHierarchy && animator.stateEvents.TryGetValue(ended, out message))
                {
                    animator.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        [NonSerialized]
        private string state;
        [NonSerialized]
        private float stateStart;
        [NonSerialized]
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized]
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public string currentState
        {
            get
            {
                float length;
                if (state != null && stateLengths.TryGetValue(state, out length) && Time.time >= stateStart + length)
                {
                    state = null;
                }
                return state ?? defaultState;
            }
        }

        public void Play(string stateName)
        {
            if (stateName != currentState)
            {
                state = stateName;
                stateStart = Time.time;
                if (stateEvents.ContainsKey(stateName) && !waitingForEvent.Contains(this))
                {
                    waitingForEvent.Add(this);
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string current = currentState;
            return new AnimatorStateInfo(current == null ? 0 : StringToHash("Base." + current));
        }

        public void SetTrigger(string name)
        {
            bools[name] = true;
            string next;
            if (triggerStates.TryGetValue(name, out next))
            {
                bools[name] = false;
                Play(next);
            }
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public static int StringToHash(string name)
        {
            // FNV-1a over the characters: the same string always gives the same hash.
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return (int)hash;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int hash;

        internal AnimatorStateInfo(int fullPathHash)
        {
            hash = fullPathHash;
        }

        public int fullPathHash
        {
            get { return hash; }
        }
    }
}
