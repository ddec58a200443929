// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, enabledCalled, started;

        public Transform transform => go?.transform;
        public GameObject gameObject => go;
        public string tag => go?.tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(string type)
        {
            foreach (var c in go.comps) if (c.GetType().Name == type) return c;
            return null;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (go != null && !dead && go.ActiveInHierarchy)
                {
                    if (value) EngineLoop.Wake(this);
                    else EngineLoop.Sleep(this);
                }
            }
        }

        internal virtual void Tick() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public MonoBehaviour() { }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (go == null || dead || !go.ActiveInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            for (var t = GetType(); t != null; t = t.BaseType)
            {
                var m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return StartCoroutine((IEnumerator)m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null));
            }
            // A method that cannot be found throws MissingMethodException in this stub, where
            // Unity logs an error and returns null. Only parameterless methods are matched here.
            throw new MissingMethodException(GetType().Name, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in EngineLoop.coroutines.ToArray())
                if (co.owner == this && co.root == routine) co.Stop();
        }

        public void StopAllCoroutines() => EngineLoop.StopCoroutines(this);

        public static void print(object message) => Debug.Log(message);
    }
}
