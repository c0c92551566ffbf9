// Stand-in for UnityEngine.AnimationCurve and Keyframe (Unity engine): keys evaluated by straight lines, held at the ends.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Holds only time and value; Unity's Keyframe also has tangents, which shape its curve between
    /// keys.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        private float m_Time;
        private float m_Value;

        public Keyframe(float time, float value)
        {
            m_Time = time;
            m_Value = value;
        }

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            keys = (Keyframe[])keys.Clone();
            Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));
            m_Keys = keys;
        }

        // Linear between neighbouring keys (Unity's tangents are not modelled); 0 with no keys.
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0)
            {
                return 0f;
            }

            if (time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }

            for (var i = 1; i < m_Keys.Length; i++)
            {
                if (time <= m_Keys[i].time)
                {
                    Keyframe from = m_Keys[i - 1], to = m_Keys[i];
                    var span = to.time - from.time;
                    return span > 0f ? from.value + (to.value - from.value) * (time - from.time) / span : to.value;
                }
            }

            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
