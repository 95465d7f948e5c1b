// A plain stand-in for the Unity engine: scene objects and the components that src/ uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        /// <summary>Made in the scene being built or played.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>Calls the method on every behaviour of this object, private or not.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A method that no behaviour has is skipped silently here; Unity's SendMessage logs an
            // error when nothing receives it.
            foreach (var behaviour in GetComponents<MonoBehaviour>())
                behaviour.Call(methodName, value);
        }

        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(routine);

        internal void Call(string methodName, object value)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var arguments = method?.GetParameters().Length == 1 ? new[] { value } : null;
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }

    /// <summary>World values only: a parent's move does not carry its children.</summary>
    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 position;
        public Quaternion rotation;

        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void Rotate(Vector3 eulers) => rotation.eulerAngles = rotation.eulerAngles + eulers;

        /// <summary>A positive angle about up turns forward (+Z) towards right (+X).</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            float radians = angle * MathF.PI / 180f, cos = MathF.Cos(radians), sin = MathF.Sin(radians);
            var v = position - point;
            var cross = new Vector3(axis.y * v.z - axis.z * v.y, axis.z * v.x - axis.x * v.z, axis.x * v.y - axis.y * v.x);
            var dot = axis.x * v.x + axis.y * v.y + axis.z * v.z;
            position = point + v * cos + cross * sin + axis * (dot * (1f - cos));
            rotation.eulerAngles = rotation.eulerAngles + axis * angle;
        }
    }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionZ = 8, FreezeRotation = 112 }

    /// <summary>Mass 1, no gravity and no collision response: forces and velocity only.</summary>
    public class Rigidbody : Component
    {
        private Vector3 force;

        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 f) => force += f;

        internal void Step(float step)
        {
            velocity += force * step;
            force = Vector3.zero;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
            transform.position += velocity * step;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class Collision
    {
        public Collider collider;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity returns the first enabled camera with this tag; this stub does not check enabled.
        /// </summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    /// <summary>
    /// Added beside the Transform here; in Unity a RectTransform takes the place of the object's
    /// Transform.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true here; in Unity it turns false when a non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite;
    }
}
