// Part of the engine stand-in: AnimationCurve and Keyframe (Hermite evaluation, clamped outside the keys).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set
            {
                m_Keys.Clear();
                if (value != null) foreach (Keyframe k in value) AddKey(k);
            }
        }
        public int length => m_Keys.Count;
        public Keyframe this[int index] => m_Keys[index];

        // Inserts in time order; -1 and nothing added when a key already has that time.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        // The new key gets a smooth tangent from its neighbours, as in the engine.
        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i < 0 || m_Keys.Count < 2) return i;
            float m;
            if (i == 0) m = Slope(m_Keys[0], m_Keys[1]);
            else if (i == m_Keys.Count - 1) m = Slope(m_Keys[i - 1], m_Keys[i]);
            else m = 0.5f * Slope(m_Keys[i - 1], m_Keys[i]) + 0.5f * Slope(m_Keys[i], m_Keys[i + 1]);
            Keyframe k = m_Keys[i]; k.inTangent = m; k.outTangent = m; m_Keys[i] = k;
            return i;
        }

        static float Slope(Keyframe a, Keyframe b) { float dx = b.time - a.time; return dx != 0f ? (b.value - a.value) / dx : 0f; }

        /// <summary>
        /// Before the first key the first value is held, and after the last key the last value is
        /// held. There is no preWrapMode or postWrapMode here, so Unity's Loop and PingPong
        /// wrapping cannot be chosen.
        /// </summary>
        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float dt = k1.time - k0.time, s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
