// Stand-in for UnityEngine's object model: objects, the scene tree, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None, HideInHierarchy }

    public class Object
    {
        internal bool destroyed;
        public HideFlags hideFlags;
        public virtual string name { get; set; }

        // A destroyed object counts as null, as in Unity.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o is null && !this;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Does nothing here, while Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// Takes effect at once and sends no OnDestroy; Unity delays destruction to the end of the
        /// frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                go.transform.Detach();
                foreach (var g in go.Tree())
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
                obj.destroyed = true;
        }

        // Copies the tree and its components, pointing references inside the original at the copies.
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            var copy = source.CloneTree(map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    if (type == typeof(MonoBehaviour))
                        continue;
                    // Every instance field of the component's own types and of Behaviour is
                    // copied, private ones too, whereas Unity copies only serialized fields; an
                    // array keeps pointing at the original's array.
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map));
                }
            }
            // The copies wake only now, once their fields are set.
            foreach (var pair in map.Where(p => p.Key is GameObject).ToList())
                ((GameObject)pair.Value).activeSelf = ((GameObject)pair.Key).activeSelf;
            if (worldPositionStays)
                copy.transform.position = source.transform.position;
            copy.transform.SetParent(parent, worldPositionStays);
            return (T)map[original];
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value != null && map.TryGetValue(value, out var mapped))
                return mapped;
            if (!(value is IList list) || !value.GetType().IsGenericType)
                return value;
            var copy = (IList)Activator.CreateInstance(value.GetType());
            foreach (var item in list)
                copy.Add(item != null && map.TryGetValue(item, out var m) ? m : item);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// Any text is taken as a tag here; Unity throws for a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public RectTransform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where a plain Unity GameObject has only a
            // Transform.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Transform.roots.Add(transform);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b && activeInHierarchy)
                b.Awaken();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        // Self first, then active children.
        public T GetComponentInChildren<T>()
        {
            var own = GetComponent<T>();
            if (own != null)
                return own;
            return transform.children.Where(t => t.gameObject.activeSelf).Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        /// <summary>
        /// Only Awake is sent, and only to behaviours not yet awoken; Unity also sends OnEnable and
        /// OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy)
                AwakenTree();
        }

        internal void AwakenTree()
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
                b.Awaken();
            foreach (var child in transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.AwakenTree();
            }
        }

        // This object and all below it, in tree order.
        internal IEnumerable<GameObject> Tree(bool activeOnly = false)
        {
            if (activeOnly && !activeSelf)
                yield break;
            yield return this;
            foreach (var child in transform.children.ToList())
            {
                foreach (var g in child.gameObject.Tree(activeOnly))
                    yield return g;
            }
        }

        internal static IEnumerable<GameObject> All() => Transform.roots.ToList().SelectMany(t => t.gameObject.Tree(true));

        /// <summary>
        /// Matches the name alone; Unity's GameObject.Find also follows a path such as "a/b".
        /// </summary>
        public static GameObject Find(string name) => All().FirstOrDefault(g => g.name == name);

        internal GameObject CloneTree(Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = false };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyFrom(transform);
            foreach (var c in components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in transform.children)
                child.gameObject.CloneTree(map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public RectTransform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;
        public int childCount => children.Count;

        // World positions add up the local ones; rotation and scale are left out.
        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

        public void SetAsLastSibling()
        {
            var siblings = parent is null ? roots : parent.children;
            siblings.Remove(this);
            siblings.Add(this);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            Detach();
            parent = newParent;
            (newParent is null ? roots : newParent.children).Add(this);
            if (worldPositionStays)
                position = world;
            if (gameObject.activeInHierarchy)
                gameObject.AwakenTree();
        }

        internal void Detach()
        {
            (parent is null ? roots : parent.children).Remove(this);
            parent = null;
        }

        internal virtual void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localEulerAngles = other.localEulerAngles;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }

        /// <summary>
        /// Taken as the local x and y; in Unity it depends on the anchors and pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            sizeDelta = ((RectTransform)other).sizeDelta;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field; Unity's enabled property also sends OnEnable or OnDisable.
        /// </summary>
        public bool enabled = true;
    }
}
