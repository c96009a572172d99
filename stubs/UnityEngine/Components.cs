// Stand-in for Unity (not Unity itself): camera, sound, animation, assets, UI text and navigation,
// with only the members that the game's scripts call. Nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Component
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        //The ray from the camera along its forward
        public Ray ViewportPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float pitch = 1;

        //Set by Play: no sound is made here
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying never turns false again in this stub, unlike Unity, where it does once the
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    //Keeps the parameters that the scripts set; no animation is played
    public class Animator : Component
    {
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;

        public void SetBool(string name, bool value) => parameters[name] = value;

        public void SetTrigger(string name) => parameters[name] = true;

        public void ResetTrigger(string name) => parameters[name] = false;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.AI
{
    //No navmesh: the agent walks straight toward its destination on the ground
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            // This is always true here, unlike Unity, which can return false.
            return true;
        }

        internal void Walk(float step)
        {
            if (destination == null)
            {
                return;
            }
            Vector3 way = destination.Value - transform.position;
            way.y = 0;
            transform.position += way.magnitude <= speed * step ? way : way.normalized * (speed * step);
        }
    }

    //The bake is not rebuilt: agents walk straight
    public class NavMeshSurface : Component
    {
        public void BuildNavMesh()
        {
        }
    }
}
