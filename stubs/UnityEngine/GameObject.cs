// Stand-in for the Unity engine (Unity is the host and is not rebuilt): GameObject (components, activation, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;
        internal bool assetRoot;

        /// <summary>
        /// A plain field accepts any int here, whereas Unity's layer property only accepts layers 0
        /// to 31 and logs an error for any other value.
        /// </summary>
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObjectValue = this;
            components.Add(t);
            EngineHost.AddRoot(t);
        }

        public Transform transform => (Transform)components[0];

        // A prefab registered with EngineHost.RegisterResource (and its children): not part of the scene.
        internal bool isAsset
        {
            get
            {
                Transform t = transform;
                while (t.parentValue != null)
                {
                    t = t.parentValue;
                }
                return t.gameObjectValue.assetRoot;
            }
        }

        public GameObject gameObject => this;

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return activeSelfValue && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        // OnEnable/OnDisable (and Awake at the first activation) run when activeInHierarchy changes.
        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            EngineHost.ActiveChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Honours [RequireComponent]; Awake and OnEnable run right away when the object is active.
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                }
                return transform;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = AddComponentRaw(componentType);
            if (component is MonoBehaviour && activeInHierarchy && !isAsset)
            {
                EngineHost.AwakeAndEnable((MonoBehaviour)component);
            }
            return component;
        }

        internal Component AddComponentRaw(Type componentType)
        {
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObjectValue = this;
            components.Add(component);
            return component;
        }

        // A UI object's Transform becomes a RectTransform, keeping its place, children and values.
        private void ReplaceTransform(RectTransform replacement)
        {
            Transform old = transform;
            replacement.gameObjectValue = this;
            replacement.localPosition = old.localPosition;
            replacement.rotation = old.rotation;
            replacement.localScale = old.localScale;
            replacement.parentValue = old.parentValue;
            replacement.children.AddRange(old.children);
            foreach (Transform child in old.children)
            {
                child.parentValue = replacement;
            }
            List<Transform> siblings = old.Siblings();
            int index = siblings.IndexOf(old);
            if (index >= 0)
            {
                siblings[index] = replacement;
            }
            components[0] = replacement;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        // Depth first over this object and its children; only active objects are searched.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Calls the method by name on every MonoBehaviour of this (active) object (null for a parameter it takes).
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed)
                {
                    continue;
                }
                MethodInfo method = EngineHost.FindMethod(c.GetType(), methodName);
                if (method == null)
                {
                    continue;
                }
                received = true;
                object[] args = method.GetParameters().Length == 0 ? null : new object[] { null };
                EngineHost.Call(c, method, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
