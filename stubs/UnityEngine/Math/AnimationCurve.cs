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

        // Returns a copy; setting stores a sorted copy.
        public Keyframe[] keys
        {
            get { return m_Keys == null ? new Keyframe[0] : (Keyframe[])m_Keys.Clone(); }
            set { m_Keys = SortedCopy(value); }
        }

        public int length
        {
            get { return m_Keys == null ? 0 : m_Keys.Length; }
        }

        public Keyframe this[int index]
        {
            get { return m_Keys[index]; }
        }

        // Like Unity, the new key gets smooth tangents computed from its neighbours.
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index < 0 || m_Keys.Length < 2) return index;

            float slope;
            if (index == 0)
            {
                slope = Slope(m_Keys[0], m_Keys[1]);
            }
            else if (index == m_Keys.Length - 1)
            {
                slope = Slope(m_Keys[index - 1], m_Keys[index]);
            }
            else
            {
                slope = 0.5f * (Slope(m_Keys[index - 1], m_Keys[index]) + Slope(m_Keys[index], m_Keys[index + 1]));
            }
            m_Keys[index].inTangent = slope;
            m_Keys[index].outTangent = slope;
            return index;
        }

        // Returns the index of the new key, or -1 when a key already exists at that time.
        public int AddKey(Keyframe key)
        {
            Keyframe[] old = m_Keys ?? new Keyframe[0];
            int index = 0;
            while (index < old.Length && old[index].time < key.time) index++;
            if (index < old.Length && old[index].time == key.time) return -1;

            Keyframe[] result = new Keyframe[old.Length + 1];
            System.Array.Copy(old, 0, result, 0, index);
            result[index] = key;
            System.Array.Copy(old, index, result, index + 1, old.Length - index);
            m_Keys = result;
            return index;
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

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, 0f),
                new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, value));
            return new AnimationCurve(
                new Keyframe(timeStart, value, 0f, 0f),
                new Keyframe(timeEnd, value, 0f, 0f));
        }

        private static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            return dt == 0f ? 0f : (b.value - a.value) / dt;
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
