// Stand-in for Unity (not Unity itself): the player loop that runs the scripts, with time, input, screen,
// application and log. Engine is the host's side: the example and the tests build the scene and run frames with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time, repeatRate;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int? levelToLoad;
        static double clock, fixedClock;

        //Unity's default fixed timestep: FixedUpdate and physics run at this rate, not once a frame
        const float FixedStep = 0.02f;

        //The builder of each level, by index, that Application.LoadLevel calls
        public static readonly Dictionary<int, Action> Levels = new Dictionary<int, Action>();

        //Set when the game calls Application.Quit
        public static bool QuitRequested { get; internal set; }

        //A game object kept out of the scene, for Instantiate to clone in
        public static GameObject Prefab(string name) => new GameObject(name, false);

        internal static IEnumerable<GameObject> Scene() => roots.SelectMany(g => g.Hierarchy());

        //Destroys the scene and builds the level again
        public static void Load(int level)
        {
            roots.ForEach(Kill);
            roots.Clear();
            doomed.Clear();
            invocations.Clear();
            Physics.touching.Clear();
            levelToLoad = null;
            Application.loadedLevel = level;
            Levels[level]();
        }

        //One frame of step seconds: Awake, Start, FixedUpdate and physics for each fixed step now due (none while time is stopped), Update, due invokes, destroys
        public static void Frame(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            Time.time = (float)(clock += Time.deltaTime);
            Awake(Object.FindObjectsOfType<MonoBehaviour>());
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            List<MonoBehaviour> running = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started).ToList();
            // Every fixed step that is due runs, with no cap, unlike Unity, which limits the
            // catch-up in a frame by Time.maximumDeltaTime.
            for (; fixedClock + FixedStep <= clock; fixedClock += FixedStep)
            {
                Time.deltaTime = FixedStep;
                running.ForEach(b => Call(b, "FixedUpdate"));
                Physics.Simulate(FixedStep);
            }
            Time.deltaTime = step * Time.timeScale;
            running.ForEach(b => Call(b, "Update"));
            RunInvocations();
            DestroyDoomed();
            Input.EndFrame();
            if (levelToLoad is int level)
            {
                Load(level);
            }
        }

        internal static void Awake(IEnumerable<MonoBehaviour> behaviours)
        {
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        internal static void Send(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                Call(behaviour, message, argument);
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return method;
        }

        //Calls the script's method of that name if it has one; what it throws is logged and the frame goes on, as in Unity
        static void Call(MonoBehaviour target, string name, params object[] arguments)
        {
            try
            {
                Method(target.GetType(), name)?.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Schedule(MonoBehaviour target, string method, float delay, float repeatRate)
        {
            if (Method(target.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invocations.Add(new Invocation { target = target, method = method, time = Time.time + delay, repeatRate = repeatRate });
        }

        static void RunInvocations()
        {
            Invocation next;
            while ((next = invocations.Where(i => i.time <= Time.time).OrderBy(i => i.time).FirstOrDefault()) != null)
            {
                invocations.Remove(next);
                if (next.repeatRate > 0)
                {
                    next.time += next.repeatRate;
                    invocations.Add(next);
                }
                if (next.target != null)
                {
                    Call(next.target, next.method);
                }
            }
        }

        static void DestroyDoomed()
        {
            foreach (Object obj in doomed.Where(o => !o.destroyed))
            {
                if (obj is GameObject gameObject)
                {
                    if (gameObject.own.parent == null)
                    {
                        roots.Remove(gameObject);
                    }
                    else
                    {
                        gameObject.own.parent.children.Remove(gameObject.own);
                    }
                    Kill(gameObject);
                }
                else if (obj is Component component)
                {
                    component.gameObject.components.Remove(component);
                    component.destroyed = true;
                }
            }
            doomed.Clear();
            invocations.RemoveAll(i => i.target.destroyed);
        }

        static void Kill(GameObject gameObject)
        {
            gameObject.own.children.ForEach(c => Kill(c.gameObject));
            gameObject.components.ForEach(c => c.destroyed = true);
            gameObject.destroyed = true;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }

        public static float time { get; internal set; }
    }

    //Fed by the host: what is held this frame
    public static class Input
    {
        static readonly Dictionary<string, float> held = new Dictionary<string, float>();
        static readonly HashSet<string> heldLastFrame = new HashSet<string>();

        /// <summary>
        /// The held value comes back as it is, and an unknown axis gives 0, unlike Unity, which
        /// smooths key axes and throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => held.TryGetValue(axisName, out float value) ? value : 0;

        /// <summary>
        /// An unknown button gives false here, while Unity throws for a button that is not set up.
        /// </summary>
        public static bool GetButton(string buttonName) => held.ContainsKey(buttonName);

        public static bool GetButtonDown(string buttonName) => held.ContainsKey(buttonName) && !heldLastFrame.Contains(buttonName);

        public static void Hold(string name, float value) => held[name] = value;

        //Lets everything go, so that the next hold presses afresh
        public static void ReleaseAll()
        {
            held.Clear();
            heldLastFrame.Clear();
        }

        internal static void EndFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held.Keys);
        }
    }

    public static class Screen
    {
        public static bool lockCursor;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        //At the end of the frame, from the builder the host registered in Engine.Levels
        public static void LoadLevel(int index) => Engine.levelToLoad = index;

        public static void Quit() => Engine.QuitRequested = true;
    }

    //Logs go to standard error; nothing is drawn
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
