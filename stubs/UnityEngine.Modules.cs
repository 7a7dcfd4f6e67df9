// Stand-ins for Unity's UI, audio mixer and scene manager (UnityEngine.UI, UnityEngine.Audio,
// UnityEngine.SceneManagement), not Unity itself: only the members that the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine.UI {
    public class Text : Behaviour {
        public string text = "";
    }

    public class Slider : Behaviour {
        public float value;
    }

    public class Image : Behaviour {
        public Color32 color;
    }
}

namespace UnityEngine.Audio {
    public class AudioMixer : Object {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string exposedName, float value) {
            values[exposedName] = value;
            return true;
        }

        public bool GetFloat(string exposedName, out float value) => values.TryGetValue(exposedName, out value);
    }

    public class AudioMixerGroup : Object {
        public AudioMixer audioMixer;
    }
}

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name;
    }

    // a scene that loads drops the objects of the old one (but those kept) and lets the host build it
    public static class SceneManager {
        static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) {
            active.name = sceneName;
            Player.Load(sceneName);
        }
    }
}
