// A stand-in of Unity's engine for running the game's scripts here: the build's scenes. Engine scenes
// are not written; the host registers each scene as code that creates its objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<Action> s_Scenes = new List<Action>();
        static int s_Active;
        static int? s_Pending;

        public static int sceneCountInBuildSettings
        {
            get { return s_Scenes.Count; }
        }

        /// <summary>
        /// The host adds the build's scenes in build index order.
        /// </summary>
        public static void AddScene(Action build)
        {
            s_Scenes.Add(build);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = s_Active };
        }

        /// <summary>
        /// Takes effect at the end of the frame, or at once outside a frame: every live object not
        /// passed to DontDestroyOnLoad is destroyed, then the scene is built and becomes active.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            s_Pending = sceneBuildIndex;
            if (!Engine.InFrame)
            {
                LoadPending();
            }
        }

        internal static void LoadPending()
        {
            if (s_Pending.HasValue)
            {
                s_Active = s_Pending.Value;
                s_Pending = null;
                Engine.DestroySceneObjects();
                s_Scenes[s_Active]();
            }
        }

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Active = 0;
            s_Pending = null;
        }
    }
}
