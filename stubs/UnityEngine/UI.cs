// Stand-in for the Unity engine: the UI components and the scene manager src/ uses.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public float fillAmount;
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> _listeners = new List<Action>();

            public void AddListener(Action call) => _listeners.Add(call);

            public void Invoke() => _listeners.ForEach(l => l());
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Build indexes with the host's builders; a load happens at the end of the frame.</summary>
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> _builders = new Dictionary<int, Action>();
        static int? _pending;

        public static int loadedBuildIndex { get; private set; } = -1;

        public static void Register(int buildIndex, Action build) => _builders[buildIndex] = build;

        public static void LoadScene(int sceneBuildIndex) => _pending = sceneBuildIndex;

        internal static void Reset()
        {
            _pending = null;
            loadedBuildIndex = -1;
        }

        // Destroys every object of the old scene, then builds the new one.
        internal static bool LoadPending()
        {
            if (_pending == null)
            {
                return false;
            }
            int index = _pending.Value;
            _pending = null;
            Engine.Clear();
            loadedBuildIndex = index;
            _builders[index]();
            return true;
        }
    }
}
