// Stand-in for UnityEngine.Animator and AnimatorStateInfo (Unity cannot run here): nothing is animated. The
// animator keeps the parameters the game sets and the state it last played; a state's fullPathHash is
// StringToHash("Base." + state). What the animator controller would hold is set by the host: the state the
// animator starts in, and how long each one-shot state plays before it goes back to that state (a state with no
// length loops until another is played).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string defaultState;
        public Dictionary<string, float> stateLengths = new Dictionary<string, float>();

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
        }

        public void ResetTrigger(string name)
        {
            bools[name] = false;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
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
