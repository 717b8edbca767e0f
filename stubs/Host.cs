// Stand-in for the Unity player loop: frames, lifecycle messages, coroutines, Invoke, Destroy,
// scene loads and the physics messages that the engine would send. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        // Scene name to the code that builds it, as the editor's scene files would
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static bool quit;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static string pendingScene;
        internal static bool building;
        internal static int frameCount;

        // A clean world: nothing loaded, nothing saved
        public static void Reset()
        {
            objects.ToList().ForEach(DestroyNow);
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pendingScene = null;
            quit = false;
            Time.time = 0f;
            AudioListener.volume = 1f;
            PlayerPrefs.DeleteAll();
        }

        // Destroys all that is not kept across loads, builds the scene, then wakes it
        public static void Load(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not in the build");
                return;
            }
            objects.Where(g => !g.transform.root.gameObject.persistent).ToList().ForEach(DestroyNow);
            SceneManager.activeScene = new Scene(sceneName);
            building = true;
            scenes[sceneName]();
            building = false;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awoken && b.gameObject.activeInHierarchy))
            {
                behaviour.Wake();
            }
        }

        // One frame with this frame's key (KeyCode.Mouse0 for the left button) and button clicks
        public static void Frame(float deltaTime = 1f / 60f, KeyCode key = KeyCode.None, params Button[] clicks)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.key = key;
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                if (behaviour.live)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started))
            {
                if (behaviour.live)
                {
                    behaviour.Send("Update");
                }
            }
            foreach (Button button in clicks)
            {
                // The event system clicks only an active, enabled and interactable button
                if (button.gameObject.activeInHierarchy && button.enabled && button.interactable)
                {
                    button.onClick.Invoke();
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutines.Contains(coroutine) && coroutine.frame < frameCount && coroutine.ready)
                {
                    coroutine.Step();
                }
            }
            foreach (var call in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (call.owner != null)
                {
                    call.owner.Send(call.method);
                }
            }
            foreach (AudioSource source in objects.SelectMany(g => g.components.OfType<AudioSource>()).ToList())
            {
                source.Advance(deltaTime);
            }
            destroyQueue.ToList().ForEach(DestroyNow);
            destroyQueue.Clear();
            Input.key = KeyCode.None;
            if (pendingScene != null)
            {
                string sceneName = pendingScene;
                pendingScene = null;
                Load(sceneName);
            }
        }

        // Frames of deltaTime until that much game time has passed
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float end = Time.time + seconds - deltaTime / 2f; Time.time < end && !quit;)
            {
                Frame(deltaTime);
            }
        }

        // Physics is not simulated: these send the messages that the physics engine would
        public static void Trigger(GameObject trigger, GameObject other, bool enter)
        {
            string message = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
            trigger.SendMessage(message, other.GetComponent<Collider2D>());
            other.SendMessage(message, trigger.GetComponent<Collider2D>());
        }

        public static void Touch(GameObject a, GameObject b, bool enter)
        {
            string message = enter ? "OnCollisionEnter2D" : "OnCollisionExit2D";
            a.SendMessage(message, new Collision2D(b));
            b.SendMessage(message, new Collision2D(a));
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        private static void DestroyNow(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (GameObject g in gameObject.Tree().ToList())
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    objects.Remove(g);
                }
                gameObject.transform.parent = null;
            }
            else if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            coroutines.RemoveAll(c => c.owner.destroyed);
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal int frame;
        private readonly IEnumerator routine;
        private float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        // null waits a frame, WaitForSeconds game time, WaitUntil its predicate
        internal bool ready
        {
            get
            {
                if (routine.Current is WaitForSeconds)
                {
                    return Time.time >= resumeTime;
                }
                return !(routine.Current is WaitUntil wait) || wait.predicate();
            }
        }

        internal void Step()
        {
            frame = Host.frameCount;
            if (!routine.MoveNext())
            {
                Host.coroutines.Remove(this);
            }
            else if (routine.Current is WaitForSeconds wait)
            {
                resumeTime = Time.time + wait.seconds;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }
}
