// Stand-in for the Unity engine's UnityEngine.SceneManagement: an additive load runs the builder the host registered, at the start of the next frame; an unload destroys the scene's objects at once.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Additive = 1
    }

    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle
        {
            get { return m_Handle; }
        }

        public string name
        {
            get { return Engine.SceneName(m_Handle); }
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object other) { return other is Scene s && s.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        public static int sceneCount
        {
            get { return Engine.LoadedScenes().Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return Engine.LoadedScenes()[index];
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.RequestLoad(sceneName);
        }

        /// <summary>
        /// Destroys the scene's objects at once.
        /// </summary>
        public static bool UnloadScene(string sceneName)
        {
            return Engine.UnloadByName(sceneName);
        }
    }
}
