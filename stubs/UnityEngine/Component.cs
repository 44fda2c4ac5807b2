// Stand-in for the Unity engine (Unity is the host and is not rebuilt): Component, Behaviour, Transform (hierarchy, positions) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectValue;

        public GameObject gameObject => gameObjectValue;

        public Transform transform => gameObjectValue.transform;

        public override string name
        {
            get { return gameObjectValue.name; }
            set { gameObjectValue.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObjectValue.GetComponents<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (this is MonoBehaviour)
                {
                    EngineHost.EnabledChanged((MonoBehaviour)this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledValue && gameObjectValue.activeInHierarchy;
    }

    // World position is the parent's position plus localPosition turned by the parent's rotation (parents' scale is ignored).
    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        /// <summary>
        /// A plain field here: a child's rotation is not combined with its parents' rotations. In
        /// Unity, rotation is the world rotation built up through the hierarchy from localRotation.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent => parentValue;

        public Vector3 position
        {
            get { return parentValue == null ? localPosition : parentValue.position + parentValue.rotation * localPosition; }
            set { localPosition = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 scale = localScale;
                for (Transform t = parentValue; t != null; t = t.parentValue)
                {
                    scale = new Vector3(scale.x * t.localScale.x, scale.y * t.localScale.y, scale.z * t.localScale.z);
                }
                return scale;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Enumerates a snapshot, so children may be destroyed or moved while looping.
        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentValue)
            {
                return;
            }
            bool wasActive = gameObjectValue.activeInHierarchy;
            Vector3 world = position;
            Siblings().Remove(this);
            parentValue = newParent;
            Siblings().Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            EngineHost.ActiveChanged(gameObjectValue, wasActive);
        }

        internal List<Transform> Siblings()
        {
            if (parentValue != null)
            {
                return parentValue.children;
            }
            return gameObjectValue.assetRoot ? new List<Transform>() : EngineHost.roots;
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void SetSiblingIndex(int index)
        {
            List<Transform> siblings = Siblings();
            if (!siblings.Remove(this))
            {
                return;
            }
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }
    }

    // A UI rectangle centred on the transform position, sizeDelta wide and high.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        internal RectTransform()
        {
        }

        /// <summary>
        /// Only the width is filled in here, from sizeDelta.x; height and position stay 0. In
        /// Unity, rect also carries the height and the offset from the pivot.
        /// </summary>
        public Rect rect => new Rect { width = sizeDelta.x };
    }
}
