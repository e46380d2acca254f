/*
 * Stand-in for the Unity engine's legacy Animation: named states over clips that only have a
 * length. A playing state advances by deltaTime x speed each frame and stops, rewound, past
 * either end; nothing is animated.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length;   // host: set when the clip is made
    }

    public class AnimationState
    {
        public float time;
        public float speed = 1;
        public float length;
        public WrapMode wrapMode;
        internal bool m_playing;
        public float normalizedTime { get { return length > 0 ? time / length : 0; } }
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public void AddClip(AnimationClip p_clip, string p_name)   // host
        {
            m_states[p_name] = new AnimationState { length = p_clip.length };
        }

        public AnimationState this[string p_name] { get { return m_states[p_name]; } }

        public int GetClipCount() { return m_states.Count; }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_states.Values)
                    if (s.m_playing) return true;
                return false;
            }
        }

        /// Stops the other states and plays this one from where its time stands.
        public bool Play(string p_name)
        {
            foreach (AnimationState s in m_states.Values) s.m_playing = false;
            m_states[p_name].m_playing = true;
            return true;
        }

        internal void Advance(float p_deltaTime)
        {
            foreach (AnimationState s in m_states.Values)
            {
                if (!s.m_playing) continue;
                s.time += p_deltaTime * s.speed;
                if (s.time > s.length || s.time < 0)
                {
                    s.m_playing = false;
                    s.time = 0;
                }
            }
        }
    }
}
