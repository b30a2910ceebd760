// Stand-in for the Unity engine: objects, components and the scene's parts that the scripts use.
// No physics and no rendering: a Rigidbody adds up the forces it is given and an Animation only
// knows which clip plays and whether it has run for its clip's length.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => o is { destroyed: false };

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here; Unity's Instantiate also copies components and
            // other objects.
            var source = (GameObject) original;
            var copy = new GameObject(source.name + "(Clone)");
            copy.components.Clear();
            foreach (var c in source.components)
                copy.components.Add(c.CopyTo(copy));
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = (GameObject) Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => GetComponent<Transform>();

        public static GameObject Find(string name) => Engine.scene.Find(o => o.name == name);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        /// <summary>
        /// A message that no component handles is ignored here; Unity's SendMessage by default
        /// reports an error for it.
        /// </summary>
        public void SendMessage(string methodName, object value) => components.ForEach(c => Engine.Send(c, methodName, value));
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public Animation animation => GetComponent<Animation>();

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Instantiate's copy: the same field values, on the copy's GameObject.
        internal Component CopyTo(GameObject copy)
        {
            var c = (Component) MemberwiseClone();
            c.gameObject = copy;
            c.started = false;
            return c;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public void LookAt(Transform target)
        {
            var d = target.position - position;
            var pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z));
            var yaw = Math.Atan2(d.x, d.z);
            rotation = Quaternion.Euler((float) (pitch * 180 / Math.PI), (float) (yaw * 180 / Math.PI), 0);
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public static void print(object message) => Debug.Log(message);
    }

    public class Rigidbody : Component
    {
        public Vector3 addedForce; // the sum of the forces given, in world space

        public void AddRelativeForce(float x, float y, float z) => addedForce += transform.rotation * new Vector3(x, y, z);
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
    }

    public enum WrapMode
    {
        Once = 1,
        Loop = 2
    }

    public class AnimationClip : Object
    {
        public float length = 1f; // a blank clip of one second
    }

    public class Animation : Component
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public string playing; // the clip's name, null when stopped
        float start;
        public WrapMode wrapMode;

        public bool isPlaying => playing != null && (wrapMode == WrapMode.Loop || Time.time - start < clips[playing].length);

        public void Stop() => playing = null;

        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;

        public void Play(string animation)
        {
            if (animation == playing && isPlaying)
                return;
            playing = animation;
            start = Time.time;
        }
    }

    public class Texture2D : Object
    {
    }

    public class GUIStyle
    {
    }
}
