// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): a plain replacement that keeps Unity's lifecycle, messages,
// coroutines and Invokes so that the game's scripts run without the engine. StandIn.Host runs it.
using System;
using System.Collections;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>Destroyed or null is false.</summary>
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject;
            if (source == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            // A component passed here throws the same ArgumentException as null, unlike Unity,
            // which clones the component's GameObject and returns the copied component.
            return Host.Clone(source, position, rotation);
        }

        public static void DestroyImmediate(Object obj)
        {
            // A component argument destroys its whole GameObject in this stub, unlike Unity, where
            // DestroyImmediate on a component removes only that component.
            Host.Destroy(obj as GameObject ?? ((Component)obj).gameObject);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        /// <summary>A component on an active scene object, enabled or not; never an asset.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Host.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c))
                            return c;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool isActive = true, asset, persistent;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            asset = Host.buildingAsset;
            transform = (Transform)Attach(typeof(Transform));
            if (!asset)
                Host.objects.Add(this);
        }

        public bool activeSelf { get { return isActive; } }

        public bool activeInHierarchy
        {
            get { return !destroyed && !asset && isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            isActive = value;
            if (was != activeInHierarchy && !Host.building)
                Host.ActiveChanged(this, !was);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Attach(typeof(T));
            if (activeInHierarchy && !Host.building)
                Host.Awaken(c);
            return c;
        }

        internal Component Attach(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no object carries gives null here, as there is no tag list; Unity throws
            // for a tag that is not defined in the project.
            return Host.objects.Find(go => go.tag == tag && go.activeInHierarchy);
        }

        /// <summary>Calls the method on every component, public or not, with or without its argument.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Host.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent)
                received |= Host.Send(t.gameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal bool awoken, started, live;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            gameObject.SendMessageUpwards(methodName, null, options);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                    Host.SetLive(this, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the coroutine until its first yield.</summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            Host.StartRoutine(this, methodName, value);
        }

        public void Invoke(string methodName, float time)
        {
            Host.routines.Add(new Host.Routine { owner = this, name = methodName, due = Host.time + time, frame = Host.frame });
        }

        public void CancelInvoke(string methodName)
        {
            Host.routines.RemoveAll(r => r.owner == this && r.name == methodName && r.iterator == null);
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get { return parentTransform; } }

        public Vector3 position
        {
            // World position ignores the parents' localScale in this stub, unlike Unity, where a
            // parent's scale also stretches the child's offset.
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            position = pos;
            rotation = rot;
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.AngleAxis(angle, axis) * rotation; }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
