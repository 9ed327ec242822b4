// A plain stand-in for the Unity engine's objects, which can't run here: only the members that the
// scripts call, and Engine.PlayFrame, which plays the engine's part of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        /// <summary>
        /// The name and the type, so that a failing check names the object.
        /// </summary>
        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// Copies a GameObject with its components and child objects; the copy gets Awake and OnEnable.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.tag = original.tag;
            copy.activeSelf = original.activeSelf;
            copy.transform.position = original.transform.position;
            copy.transform.parent = parent;

            foreach (Component component in original.components.Skip(1))
                copy.Attach((Component)component.MemberwiseClone());
            foreach (Transform child in original.transform.children.ToArray())
                Instantiate(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>
        /// Sends OnDisable and OnDestroy and takes the object, with its children, or the component out
        /// of the scene.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray())
                    Destroy(child.gameObject);
                foreach (Component component in gameObject.components.Skip(1).ToArray())
                    Destroy(component);
                gameObject.transform.parent = null;
                Engine.objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                if (component.gameObject.activeInHierarchy)
                    component.Send("OnDisable");
                component.Send("OnDestroy");
                component.gameObject.components.Remove(component);
            }
            if (obj != null)
                obj.destroyed = true;
        }

        public static void DestroyImmediate(Object obj)
        {
            Destroy(obj);
        }

        /// <summary>
        /// Loading a scene here unloads no object, so every object already outlives the load.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public string tag { get { return gameObject.tag; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        /// <summary>
        /// Calls the engine message of that name, private or inherited, as Unity does by reflection.
        /// </summary>
        internal void Send(string message)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, null);
                    return;
                }
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Runs the routine up to its first yield; Engine.PlayFrame resumes it once a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Engine.coroutines.Add((this, routine));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public string tag { get; set; } = "Untagged";

        public Transform transform { get; }

        public bool activeSelf { get; internal set; } = true;

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Sends OnEnable or OnDisable through the object and its active children when activity changes.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (activeInHierarchy != wasActive)
                Broadcast(value ? "OnEnable" : "OnDisable");
        }

        private void Broadcast(string message)
        {
            List<Component> reached = new List<Component>();
            Collect(reached);
            foreach (Component component in reached)
                component.Send(message);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            component.destroyed = false;
            if (component is MonoBehaviour behaviour)
                behaviour.started = false;
            components.Add(component);
            component.Send("Awake");
            if (activeInHierarchy)
                component.Send("OnEnable");
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            if (activeInHierarchy)
                Collect(found);
            return found.ToArray();
        }

        /// <summary>
        /// Its own components first, then each active child's in order.
        /// </summary>
        private void Collect<T>(List<T> found)
        {
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
                if (child.gameObject.activeSelf)
                    child.gameObject.Collect(found);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
        }
    }

    /// <summary>
    /// Position in world units, kept as it is when the parent changes; no rotation or scale applies.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 position { get; set; }

        /// <summary>
        /// The turns made by Rotate, added up per axis.
        /// </summary>
        public Vector3 eulerAngles { get; private set; }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string name)
        {
            return children.FirstOrDefault(child => child.name == name);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            eulerAngles += axis * angle;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    /// <summary>
    /// The engine's loop: the objects in the scene, the running coroutines, and one frame at a time.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines =
            new List<(MonoBehaviour owner, IEnumerator routine)>();

        /// <summary>
        /// Finishes pending scene loads, resumes each coroutine once, sends Start to each active
        /// behaviour not yet started, then Update.
        /// </summary>
        public static void PlayFrame()
        {
            SceneManagement.SceneManager.FinishLoads();

            foreach ((MonoBehaviour owner, IEnumerator routine) coroutine in coroutines.ToArray())
                if (coroutine.owner.destroyed || !coroutine.routine.MoveNext())
                    coroutines.Remove(coroutine);

            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!behaviour.started && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                if (!behaviour.destroyed)
                    behaviour.Send("Update");
        }
    }
}
