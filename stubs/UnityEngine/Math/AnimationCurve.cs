// Stand-in for the Unity engine's AnimationCurve type.
namespace UnityEngine
{
    [System.Serializable]
    public class AnimationCurve
    {
        // The keys, sorted by time. Public so that field-based copying and serialisation see it.
        public Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = SortedCopy(keys);
        }

        public int length
        {
            get { return m_Keys == null ? 0 : m_Keys.Length; }
        }

        // Clamped before the first and after the last key; cubic Hermite in between.
        public float Evaluate(float time)
        {
            if (m_Keys == null || m_Keys.Length == 0) return 0f;
            if (m_Keys.Length == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            Keyframe last = m_Keys[m_Keys.Length - 1];
            if (time >= last.time) return last.value;

            int i = 0;
            while (i < m_Keys.Length - 2 && time >= m_Keys[i + 1].time) i++;
            Keyframe k0 = m_Keys[i];
            Keyframe k1 = m_Keys[i + 1];

            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            // An infinite tangent makes the segment a step (constant) one.
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, slope),
                new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        // Stable insertion sort by time.
        private static Keyframe[] SortedCopy(Keyframe[] keys)
        {
            if (keys == null) return new Keyframe[0];
            Keyframe[] result = (Keyframe[])keys.Clone();
            for (int i = 1; i < result.Length; i++)
            {
                Keyframe key = result[i];
                int j = i - 1;
                while (j >= 0 && result[j].time > key.time)
                {
                    result[j + 1] = result[j];
                    j--;
                }
                result[j + 1] = key;
            }
            return result;
        }
    }
}
