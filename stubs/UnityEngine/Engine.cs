// A plain stand-in for the Unity engine: the player's frame loop, host side. Scenes are
// registered by name in build order; the host hands over keys, touches and contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        private const float FixedStep = 0.02f;

        private sealed class Routine
        {
            public IEnumerator Body;
            public float Wait;

            public bool Next()
            {
                if (!Body.MoveNext())
                    return false;
                Wait = Body.Current is WaitForSeconds seconds ? seconds.Seconds : 0f;
                return true;
            }
        }

        private static readonly List<Action> Builders = new List<Action>();
        private static readonly List<Routine> Routines = new List<Routine>();
        private static readonly List<(GameObject, GameObject)> Contacts = new List<(GameObject, GameObject)>();
        private static string pending;

        internal static readonly List<string> SceneNames = new List<string>();
        internal static int SceneIndex = -1;

        /// <summary>The loaded scene's objects, active or not.</summary>
        public static readonly List<GameObject> Objects = new List<GameObject>();

        /// <summary>The platform that the next load plays on.</summary>
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;

        public static void Register(string name, Action build)
        {
            SceneNames.Add(name);
            Builders.Add(build);
        }

        internal static void Load(string name)
        {
            if (SceneNames.Contains(name))
                pending = name;
            else
                Console.WriteLine($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
        }

        public static GameObject Find(string name) => Objects.FirstOrDefault(o => o.name == name);

        public static void Hold(string key)
        {
            if (Input.Held.Add(key))
                Input.Down.Add(key);
        }

        public static void Release(string key) => Input.Held.Remove(key);

        public static void AddTouch(TouchPhase phase, float x, float y) =>
            Input.Touches.Add(new Touch { phase = phase, position = new Vector3(x, y, 0f) });

        /// <summary>Trigger contacts get OnTriggerEnter; others OnCollisionEnter, then Stay every physics step.</summary>
        public static void Contact(GameObject a, GameObject b)
        {
            if (IsTrigger(a, b))
            {
                Message(a, b, "OnTriggerEnter");
                return;
            }
            Contacts.Add((a, b));
            Message(a, b, "OnCollisionEnter");
        }

        public static void Separate(GameObject a, GameObject b)
        {
            if (IsTrigger(a, b))
                Message(a, b, "OnTriggerExit");
            else if (Contacts.Remove((a, b)) | Contacts.Remove((b, a)))
                Message(a, b, "OnCollisionExit");
        }

        private static bool IsTrigger(GameObject a, GameObject b) =>
            a.GetComponent<Collider>().isTrigger || b.GetComponent<Collider>().isTrigger;

        private static void Message(GameObject a, GameObject b, string message)
        {
            Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
            bool trigger = message.StartsWith("OnTrigger");
            a.SendMessage(message, trigger ? cb : new Collision { collider = cb });
            b.SendMessage(message, trigger ? ca : new Collision { collider = ca });
        }

        /// <summary>
        /// Routines here belong to no behaviour and stop only when they finish or a scene loads.
        /// Unity also stops a behaviour's coroutines when its object is deactivated or destroyed.
        /// </summary>
        internal static void StartCoroutine(IEnumerator body)
        {
            var routine = new Routine { Body = body };
            if (routine.Next())
                Routines.Add(routine);
        }

        private static List<MonoBehaviour> Live() => Objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();

        private static void CallAll(string methodName)
        {
            foreach (var behaviour in Live())
                behaviour.Call(methodName, null);
        }

        public static void Frame()
        {
            if (pending != null)
            {
                Objects.Clear();
                Routines.Clear();
                Contacts.Clear();
                SceneIndex = SceneNames.IndexOf(pending);
                pending = null;
                Application.platform = Platform;
                Builders[SceneIndex]();
            }

            foreach (var behaviour in Live().Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start", null);
            }

            // One FixedUpdate and one physics step run per frame, whatever the frame time. Unity
            // may run none or several per frame.
            if (Time.timeScale > 0f)
            {
                CallAll("FixedUpdate");
                foreach (var body in Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody>()))
                    body.Step(FixedStep);
                foreach (var (a, b) in Contacts.ToList())
                    Message(a, b, "OnCollisionStay");
            }

            CallAll("Update");
            foreach (var routine in Routines.ToList())
            {
                routine.Wait -= Time.deltaTime;
                if (routine.Wait <= 0f && !routine.Next())
                    Routines.Remove(routine);
            }
            CallAll("LateUpdate");

            Input.Down.Clear();
            Input.Touches.Clear();
        }
    }
}
