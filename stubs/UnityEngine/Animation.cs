// Stand-in for the Unity engine's Animator and ParticleSystem: the Animator keeps its state, nothing moves or is drawn.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public bool IsName(string name)
        {
            return m_Name == name;
        }
    }

    public sealed class Animator : Behaviour
    {
        string m_State = "";

        public void CrossFade(string stateName, float normalizedTransitionDuration)
        {
            m_State = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_Name = m_State };
        }
    }

    public sealed class ParticleSystem : Component
    {
        public void Play() { }
    }
}
