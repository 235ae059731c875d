// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform, Coroutine). Unity can't run here; Host drives the lifecycle as Unity would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;

		public virtual string name { get; set; }

		/// <summary>
		/// As in Unity, a destroyed object equals null.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		/// <summary>
		/// Compares references only, so a destroyed object does not equal null through Equals in
		/// this stub, unlike Unity, whose Equals treats it as null just as == does.
		/// </summary>
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		public static T Instantiate<T>(T original) where T : Object => Host.Instantiate(original, null);

		/// <summary>
		/// The rotation is ignored in this stub, unlike Unity, which applies it to the copy.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Host.Instantiate(original, position);

		public static void Destroy(Object obj, float t = 0f) => Host.Destroy(obj, t);

		public static void DontDestroyOnLoad(Object target) => Host.GameObjectOf(target).keep = true;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly bool prefab;
		internal bool keep;
		public string tag = "Untagged";

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			prefab = Host.makingPrefab;
			if (!prefab)
				Host.objects.Add(this);
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Host.Attach(this, transform);
			foreach (Type type in components.Where(t => t != typeof(RectTransform)))
				AddComponent(type);
		}

		public Transform transform { get; }
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			Host.Attach(this, component);
			Host.Wake(component as MonoBehaviour);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		/// <summary>
		/// Inactive children are searched too in this stub, unlike Unity, whose
		/// GetComponentInChildren skips inactive objects by default.
		/// </summary>
		public T GetComponentInChildren<T>() =>
			components.OfType<T>().Concat(transform.children.Select(c => c.gameObject.GetComponentInChildren<T>())).FirstOrDefault(c => c != null);

		public void SetActive(bool value) => Host.SetActive(this, value);

		/// <summary>
		/// Calls the method on every component that has it, whatever its visibility.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in components.ToArray())
				Host.Call(component, methodName, value);
		}

		public static GameObject Find(string name) => Host.Objects.FirstOrDefault(o => o.name == name);
		public static GameObject FindWithTag(string tag) => Host.Objects.FirstOrDefault(o => o.tag == tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public string tag => owner.tag;
		public override string name { get => owner.name; set => owner.name = value; }

		public T GetComponent<T>() => owner.GetComponent<T>();
		public void SendMessage(string methodName, object value = null) => owner.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

		public Coroutine StartCoroutine(string methodName, object value) => StartCoroutine((IEnumerator)Host.Call(this, methodName, value));

		public void Invoke(string methodName, float time) => Host.Invoke(this, methodName, time);

		public static void print(object message) => Debug.Log(message);
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float wakeTime;
		internal int yieldFrame;
		internal bool done;
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] private Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent => parentTransform;

		public Vector3 position
		{
			// Only adds the parents' offsets in this stub, ignoring their rotation and scale,
			// which Unity applies.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		/// <summary>
		/// Keeps the world position, as Unity's SetParent does by default.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			position = world;
		}

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;

		/// <summary>
		/// The rect always starts at the origin here, unlike Unity, which offsets it by the pivot.
		/// </summary>
		public Rect rect => new Rect(0f, 0f, sizeDelta.x, sizeDelta.y);
	}
}
