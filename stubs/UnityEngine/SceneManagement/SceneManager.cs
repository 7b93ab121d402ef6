// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes by name; loading one destroys what is not DontDestroyOnLoad.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;
        readonly int index;

        internal Scene(string name, int buildIndex)
        {
            sceneName = name;
            index = buildIndex;
        }

        public string name => sceneName ?? "";
        public static bool operator ==(Scene a, Scene b) => a.sceneName == b.sceneName && a.index == b.index;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object other) => other is Scene s && s == this;
        public override int GetHashCode() => (sceneName ?? "").GetHashCode() ^ index;
    }

    public static class SceneManager
    {
        static Scene active = new Scene("", 0);
        static Scene? pending;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// Any name is accepted, with build index -1; Unity loads nothing and logs an error for a
        /// scene that is not in the build settings.
        /// </summary>
        public static void LoadScene(string sceneName) => Load(new Scene(sceneName, -1));

        // The switch happens at the end of the current frame, or at once outside a frame.
        static void Load(Scene scene)
        {
            pending = scene;
            if (Engine.phase == Engine.Phase.Idle)
            {
                FinishPendingLoad();
            }
        }

        internal static void FinishPendingLoad()
        {
            if (pending == null)
            {
                return;
            }
            Scene scene = pending.Value;
            pending = null;
            foreach (GameObject go in Engine.LiveObjects().ToArray())
            {
                if (!go.destroyed && go.tf.parentT == null && !go.dontDestroyOnLoad && !Resources.IsRegistered(go))
                {
                    Lifecycle.DestroyNow(go);
                }
            }
            // The new scene starts empty, unlike Unity, which creates the scene's objects.
            active = scene;
        }

        internal static void Reset()
        {
            active = new Scene("", 0);
            pending = null;
        }
    }
}
