// Stand-in for the Unity engine's object model, which can't run here: GameObjects and their
// components, with Awake, OnDestroy, RequireComponent and the scene's sibling references done as
// Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        /// <summary>
        /// Destroy here acts at once, sending OnDestroy and marking the object destroyed within
        /// this call, unlike Unity, which defers destruction to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                foreach (Component component in gameObject.components)
                {
                    Host.Send(component, "OnDestroy");
                    component.destroyed = true;
                }
                Host.gameObjects.Remove(gameObject);
            }
            obj.destroyed = true;
        }

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class GameObject : Object
    {
        public string name;
        internal readonly List<Component> components = new List<Component>();
        private bool _active = true;

        public GameObject(string name)
        {
            this.name = name;
            Host.gameObjects.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform
        {
            get { return GetComponent<Transform>(); }
        }

        public bool activeSelf
        {
            get { return _active; }
        }

        /// <summary>
        /// Only the flag changes in this stub; Unity also sends OnEnable or OnDisable to the
        /// object's behaviours and deactivates its children.
        /// </summary>
        public void SetActive(bool value)
        {
            _active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in require.Types)
                {
                    if (GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }

            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);

            // The scene's part: serialized component references point at the siblings.
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(SerializeField), false) && typeof(Component).IsAssignableFrom(field.FieldType) && field.GetValue(component) == null)
                    {
                        field.SetValue(component, GetComponent(field.FieldType));
                    }
                }
            }

            Host.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class Rigidbody : Component
    {
    }

    public class Behaviour : Component
    {
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// There is no check for an inactive GameObject here, unlike Unity, which refuses to start
        /// a coroutine on one.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed)
            {
                // As in Unity, a destroyed behaviour can't be used.
                throw new NullReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            Host.coroutines.Remove(coroutine);
        }
    }
}
