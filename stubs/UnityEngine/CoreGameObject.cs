// Stand-in for UnityEngine (Unity engine): GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformField;
        internal int sceneHandle;
        internal bool isAsset;
        internal bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            sceneHandle = SceneManagement.SceneManager.CurrentHandle;
            var t = new Transform();
            t.owner = this;
            transformField = t;
            components.Add(t);
            EngineLoop.objects.Add(this);
        }

        public Transform transform => transformField;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, and CompareTag and the tag searches below just
        /// compare strings, while Unity rejects tags not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active) return false;
                Transform p = transformField.parentField;
                return p is null ? !isAsset : p.owner.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            active = value;
            EngineLoop.Refresh(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transformField)) return transformField;
                var rect = (Transform)Activator.CreateInstance(type, true);
                transformField.ReplaceWith(rect);
                return rect;
            }
            // No DisallowMultipleComponent check is made, so a second instance of such a component
            // is attached, where Unity refuses the duplicate.
            var c = (Component)Activator.CreateInstance(type, true);
            Serial.FillDefaults(c, 0);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            EngineLoop.Register(c);
            if (activeInHierarchy) EngineLoop.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            Collect(list, false, false);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, true, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool children, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && children) return;
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) list.Add(t);
            }
            if (!children) return;
            foreach (Transform child in transformField.children) child.owner.Collect(list, true, includeInactive);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
                foreach (GameObject go in EngineLoop.objects)
                {
                    if (go.transformField.parentField is null && go.name == parts[0] && go.activeInHierarchy)
                    {
                        Transform found = parts.Length > 1 ? go.transformField.Find(parts[1]) : go.transformField;
                        if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            }
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, enableSent, started;

        public GameObject gameObject => owner;
        public Transform transform => owner?.transformField;
        public bool CompareTag(string tag) => owner.tag == tag;
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (!(owner is null) && awoken) EngineLoop.Refresh(owner);
            }
        }

        public bool isActiveAndEnabled => enabledField && !(owner is null) && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.stopped = true;
        }

        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);
    }
}
