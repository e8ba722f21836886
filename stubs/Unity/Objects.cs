// Stand-in for UnityEngine's objects (Unity can't be had here): game objects, components, transforms and
// MonoBehaviour with its messages and coroutines; EngineHost runs them the way the player does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only a null reference gives false here, whereas Unity's operator also gives false for an
        /// object that has been destroyed.
        /// </summary>
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }

        /// <summary>A plain copy of a game object: its name, transform and active state, no components.</summary>
        public static Object Instantiate(Object original)
        {
            // Any Object other than a GameObject fails this cast, whereas Unity clones a
            // component's game object and returns the copied component; children are not copied
            // here either.
            GameObject source = (GameObject)original;
            GameObject copy = new GameObject(source.name + "(Clone)", source.transform is RectTransform ? typeof(RectTransform) : typeof(Transform));
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copy.SetActive(source.activeSelf);
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return EngineHost.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; }

        public GameObject(string name, params Type[] components) : this(name, true, components) { }

        internal GameObject(string name, bool inScene, params Type[] components)
        {
            this.name = name;
            activeSelf = true;
            // Of the given types, only RectTransform is looked at, to pick the transform; Unity's
            // constructor also adds each listed component.
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            if (inScene)
                EngineHost.Objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelf || EngineHost.Loading)
            {
                activeSelf = value;
                return;
            }
            List<MonoBehaviour> behaviours = Subtree().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            List<bool> before = behaviours.Select(b => b.isActiveAndEnabled).ToList();
            activeSelf = value;
            for (int i = 0; i < behaviours.Count; i++)
            {
                if (!before[i] && behaviours[i].isActiveAndEnabled)
                    behaviours[i].Enable();
                else if (before[i] && !behaviours[i].isActiveAndEnabled)
                    behaviours[i].Disable();
            }
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
                foreach (GameObject o in child.gameObject.Subtree())
                    yield return o;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            // Awake comes only through Enable, so a behaviour with enabled false on an active
            // object is never awoken, unlike Unity, which calls Awake whatever the enabled flag.
            if (behaviour != null && !EngineHost.Loading && behaviour.isActiveAndEnabled)
                behaviour.Enable();
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                received |= behaviour.Message(methodName, value);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Matches the whole name only, so a path such as "Parent/Child" finds nothing, unlike
        /// Unity, which follows such paths.
        /// </summary>
        public static GameObject Find(string name)
        {
            return EngineHost.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            // The name is copied once here, so renaming the game object later leaves the
            // component's name stale; in Unity they stay the same.
            internal set { owner = value; name = value.name; }
        }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        /// <summary>Keeps the world position and rotation, as Unity does by default.</summary>
        public void SetParent(Transform newParent)
        {
            // Only position and rotation are restored; localScale is left as is, unlike Unity,
            // which also adjusts it to keep the world scale.
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
            }
        }

        public Vector3 position
        {
            get { return localToWorldMatrix.MultiplyPoint(Vector3.zero); }
            set { localPosition = parentTransform == null ? value : parentTransform.localToWorldMatrix.inverse.MultiplyPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.World)
                rotation = Quaternion.Euler(eulers) * rotation;
            else
                localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void LookAt(Transform target)
        {
            rotation = Quaternion.LookRotation(target.position - position);
        }
    }

    /// <summary>Anchored at the parent's pivot, so the anchored position is the local position.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: setting it sends neither OnEnable nor OnDisable, unlike Unity's enabled
        /// property.
        /// </summary>
        public bool enabled = true;

        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Func<bool> ready;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<string, System.Reflection.MethodInfo> methods = new Dictionary<string, System.Reflection.MethodInfo>();
        private bool live;
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines() { coroutines.Clear(); }

        internal void Step(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0)
            {
                if (!coroutine.stack.Peek().MoveNext())
                {
                    coroutine.stack.Pop();
                    continue;
                }
                object current = coroutine.stack.Peek().Current;
                if (current is IEnumerator)
                {
                    coroutine.stack.Push((IEnumerator)current);
                    continue;
                }
                int frame = EngineHost.FrameCount;
                float until = current is WaitForSeconds ? Time.time + ((WaitForSeconds)current).seconds : 0;
                Coroutine inner = current as Coroutine;
                coroutine.ready = () => EngineHost.FrameCount > frame && Time.time >= until && (inner == null || inner.done);
                return;
            }
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.Invokes.Add(Tuple.Create(this, methodName, Time.time + time));
        }

        public static void print(object message) { Debug.Log(message); }

        internal void Enable()
        {
            if (live)
                return;
            live = true;
            if (!awoken)
            {
                awoken = true;
                Message("Awake");
            }
            Message("OnEnable");
        }

        internal void Disable()
        {
            if (!live)
                return;
            live = false;
            coroutines.Clear();
            Message("OnDisable");
        }

        /// <summary>Calls a message the way the player does: private or public, in this class or a base; an exception is logged.</summary>
        internal bool Message(string methodName, object value = null)
        {
            string key = GetType().FullName + "." + methodName + (value == null ? "" : "(value)");
            System.Reflection.MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == methodName).OrderBy(m => m.GetParameters().Length == (value == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
                }
                methods[key] = method;
            }
            if (method == null)
                return false;
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (Exception e)
            {
                Exception cause = e.InnerException ?? e;
                Debug.LogError(cause.GetType().Name + ": " + cause.Message);
            }
            return true;
        }
    }
}
