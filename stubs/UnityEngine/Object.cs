// Stand-in for the Unity engine, not the engine itself: Object, GameObject, Component, MonoBehaviour,
// ScriptableObject and Transform, with only the members that this project's scripts and its start call.
// The scene is a plain list of GameObjects; there is no hierarchy, so a child object stays where it is put.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;

        public virtual string name { get; set; }

        internal virtual bool alive => true;

        /// <summary>False for null and for destroyed objects, as in the engine.</summary>
        public static implicit operator bool(Object o) => o is not null && o.alive;

        /// <summary>Copies a GameObject with its components into the scene, then wakes the copies.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Where(c => c is not Transform))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.id = ++lastId;
                clone.awoken = clone.started = false;
                copy.Attach(clone);
            }
            return copy;
        }

        /// <summary>Marks the object; the loop removes it at the end of the frame.</summary>
        public static void Destroy(GameObject obj) => Engine.destroying.Add(obj);

        /// <summary>There are no scene loads here, so this does nothing.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;
        internal bool destroyed;

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object") : this(name, true) { }

        GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = AddComponent<Transform>();
            if (inScene)
            {
                Engine.objects.Add(this);
            }
        }

        /// <summary>Stand-in only: a prefab, kept out of the scene; Instantiate copies it in.</summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, false);

        internal override bool alive => !destroyed;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (inScene && activeSelf)
            {
                Enable(component);
            }
            return component;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            activeSelf = value;
            if (!inScene)
            {
                return;
            }
            foreach (var component in components.ToArray())
            {
                if (value) Enable(component);
                else if (component.awoken) Engine.Send(component, "OnDisable");
            }
        }

        /// <summary>Awake the first time, then OnEnable.</summary>
        static void Enable(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                Engine.Send(component, "Awake");
            }
            Engine.Send(component, "OnEnable");
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        internal override bool alive => gameObject;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        /// <summary>Calls the named method of this behaviour after time seconds.</summary>
        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        /// <summary>Moves in local space: the translation is turned by the rotation first.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// <summary>Turns a world direction into this transform's local axes (the inverse of rotation).</summary>
        public Vector3 InverseTransformDirection(Vector3 direction) =>
            new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w) * direction;
    }
}
