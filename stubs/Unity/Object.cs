// Stand-in for the Unity engine: objects, game objects, components and transforms, with Unity's
// rule that a destroyed object compares equal to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name;

		public virtual string name { get => m_Name ?? ""; set => m_Name = value; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.m_Destroyed;
			bool bNull = ReferenceEquals(b, null) || b.m_Destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static Object Instantiate(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			return Scene.Instantiate(original, parent);
		}
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null);

		public static void Destroy(Object obj) { if (obj != null) Scene.DestroyLater(obj); }
		public static void DestroyImmediate(Object obj) { if (obj != null) Scene.DestroyNow(obj); }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which keeps the object alive when a new scene
		/// is loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { }
		public static T FindObjectOfType<T>() where T : Object => Scene.AllComponents(false).OfType<T>().FirstOrDefault();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;		// a prefab: outside the scene, its scripts never run
		Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string _name) : this(_name, false) { }
		internal GameObject(string _name, bool _asset)
		{
			name = _name;
			m_IsAsset = _asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!_asset) Scene.s_Roots.Add(this);
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => !m_Destroyed && m_ActiveSelf && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy);
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			if (value && activeInHierarchy) Scene.AwakeTree(this);
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed);
		public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			// Only each object's own active flag is checked, so a starting object under an
			// inactive parent is still collected, whereas Unity counts it as inactive and skips
			// it.
			if (!includeInactive && !go.m_ActiveSelf) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform) Collect(child.gameObject, includeInactive, list);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (!m_IsAsset && activeInHierarchy) Scene.Awake(c);
			return c;
		}

		/// <summary>
		/// A tag that was never defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Scene.AllObjects(false).FirstOrDefault(g => g.tag == tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		/// <summary>
		/// Matches the whole name only, whereas Unity's Find also takes a path with slashes, which
		/// finds nothing here.
		/// </summary>
		public static GameObject Find(string name) => Scene.AllObjects(false).FirstOrDefault(g => g.name == name);
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public override string name { get => gameObject.name; set => gameObject.name = value; }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Scene.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Scene.StopCoroutines(this);
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 position
		{
			// Adds the parent's position only and ignores its rotation and scale, unlike Unity's
			// world position.
			get => m_Parent == null ? localPosition : m_Parent.position + localPosition;
			set => localPosition = m_Parent == null ? value : value - m_Parent.position;
		}
		public Transform parent { get => m_Parent; set => SetParent(value); }
		public int childCount => m_Children.Count;
		public Transform GetChild(int index) => m_Children[index];
		public Transform root => m_Parent == null ? this : m_Parent.root;
		public IEnumerator GetEnumerator() => m_Children.ToList().GetEnumerator();
		/// <summary>
		/// Finds only a direct child by its exact name, whereas Unity's Transform.Find also follows
		/// a path such as a/b.
		/// </summary>
		public Transform Find(string n) => m_Children.FirstOrDefault(c => c.name == n);

		public void SetParent(Transform _parent) => SetParent(_parent, true);
		/// <summary>
		/// worldPositionStays is ignored: the local position is kept, so the world position moves
		/// with the new parent, whereas Unity keeps the world position when it is true and when the
		/// parent setter is used.
		/// </summary>
		public void SetParent(Transform _parent, bool worldPositionStays)
		{
			if (m_Parent == _parent) return;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			else Scene.s_Roots.Remove(gameObject);
			m_Parent = _parent;
			if (_parent != null) _parent.m_Children.Add(this);
			else if (!gameObject.m_IsAsset) Scene.s_Roots.Add(gameObject);
			if (!wasActive && gameObject.activeInHierarchy) Scene.AwakeTree(gameObject);
		}
		public void SetAsLastSibling()
		{
			if (m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Add(this);
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class Coroutine : YieldInstruction { internal bool m_Done; }
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
