// Stand-in for Unity's UI, events, event system, scene management and TextMeshPro packages: each
// keeps the state that the scripts set; nothing is drawn. Not the engine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            listeners.ToList().ForEach(call => call());
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    // The host clicks it through Host.Frame, as the event system would
    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();

        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        private void OnEnable()
        {
            current = this;
        }

        // Nothing is drawn or navigated, so there is no selection to keep
        public void SetSelectedGameObject(GameObject selected)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public static class SceneManager
    {
        internal static Scene activeScene;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        // The load completes at the end of the frame; the host builds the scene
        public static void LoadScene(string sceneName)
        {
            Host.pendingScene = sceneName;
        }
    }
}

namespace TMPro
{
    public enum FontStyles
    {
        Normal = 0,
        Italic = 2
    }

    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
        public FontStyles fontStyle;
    }

    public class TMP_Dropdown : Behaviour
    {
        public int value;
    }

    // Asked by an input field for each typed character
    public abstract class TMP_InputValidator : ScriptableObject
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
