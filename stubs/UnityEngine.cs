/*
 * Stand-in for UnityEngine, the game engine, which is not rebuilt here: game objects with their
 * components and transforms, active states through the parents, Awake on AddComponent and a
 * frame's Update through SendMessage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject() => transform = new Transform(this);

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            // In this stub Awake runs here even when the object is inactive, whereas Unity holds
            // it back until the object first becomes active.
            component.Call("Awake");
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string methodName)
        {
            // In this stub a method that no component has is skipped silently, whereas Unity's
            // SendMessage by default logs an error when nothing receives it.
            foreach (var component in components.ToList())
                component.Call(methodName);
        }
    }

    public sealed class Transform : IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();

        internal Transform(GameObject gameObject) => this.gameObject = gameObject;

        public GameObject gameObject { get; }
        public Transform parent { get; private set; }

        public void SetParent(Transform value)
        {
            parent?.children.Remove(this);
            parent = value;
            value?.children.Add(this);
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        internal void Call(string methodName) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[0], null)?.Invoke(this, null);
    }

    public class MonoBehaviour : Component
    {
    }
}
