// Stand-in for what the Unity player does around the scripts, with no twin in Unity's API: it keeps the
// scene's objects, runs frames (Start, Update, Invoke, coroutines, Destroy, scene loads), takes input and
// sends the application's messages. Only the host's part (the example and the tests) calls its public members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<string> buttonsDown = new HashSet<string>();
		internal static bool makingPrefab;
		internal static float time;
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		private static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
		private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		private static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		private static readonly HashSet<string> buttonsNext = new HashSet<string>();
		private static string sceneToLoad;
		private static bool inFrame;
		private static int frame;

		/// <summary>
		/// Every line written through Debug, print and the SDK stand-ins, newest last.
		/// </summary>
		public static readonly List<string> Log = new List<string>();

		/// <summary>
		/// Also print the log to the console.
		/// </summary>
		public static bool Echo;

		public static bool QuitRequested { get; internal set; }
		public static string ActiveScene { get; private set; }

		/// <summary>
		/// The active objects of the scene, prefabs and destroyed objects left out.
		/// </summary>
		public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed && o.activeInHierarchy).ToList();

		public static NetworkReachability InternetReachability
		{
			set => Application.internetReachability = value;
		}

		/// <summary>
		/// A fresh start of the application: every object is gone and the stand-ins are as new.
		/// </summary>
		public static void Reset(string persistentDataPath)
		{
			foreach (GameObject go in objects.ToArray())
				DestroyNow(go);
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			keysNext.Clear();
			buttonsNext.Clear();
			Log.Clear();
			sceneToLoad = null;
			QuitRequested = false;
			time = 0f;
			Application.persistentDataPath = persistentDataPath;
			System.IO.Directory.CreateDirectory(persistentDataPath);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Input.acceleration = Vector3.zero;
			PlayerPrefs.Reload();
			Social.Active = null;
			GoogleMobileAds.Api.RewardBasedVideoAd.Instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
			UnityEngine.Purchasing.UnityPurchasing.ApprovePurchasesForTest = false;
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		/// <summary>
		/// An object outside the scene: it has no lifecycle and Find does not see it; Instantiate brings a
		/// copy into the scene.
		/// </summary>
		public static GameObject Prefab(string name, Transform parent = null, params Type[] components)
		{
			makingPrefab = true;
			try
			{
				var prefab = new GameObject(name, components);
				prefab.transform.SetParent(parent);
				return prefab;
			}
			finally
			{
				makingPrefab = false;
			}
		}

		public static void Press(KeyCode key) => keysNext.Add(key);
		public static void PressButton(string buttonName) => buttonsNext.Add(buttonName);
		public static void Tilt(Vector3 acceleration) => Input.acceleration = acceleration;

		/// <summary>
		/// Sends an application message such as OnApplicationPause to every behaviour of the scene.
		/// </summary>
		public static void Send(string message, object value = null)
		{
			foreach (MonoBehaviour behaviour in behaviours.Where(Runs).ToList())
				Call(behaviour, message, value);
		}

		/// <summary>
		/// The application ends: OnApplicationQuit, then the preferences are written.
		/// </summary>
		public static void Quit()
		{
			Send("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static void Frame(float deltaTime)
		{
			inFrame = true;
			frame++;
			time += deltaTime;
			Time.deltaTime = deltaTime;
			Move(keysNext, keysDown);
			Move(buttonsNext, buttonsDown);

			for (int i = 0; i < behaviours.Count; i++)
			{
				MonoBehaviour behaviour = behaviours[i];
				if (!behaviour.started && Runs(behaviour))
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				if (behaviour.started && Runs(behaviour))
					Call(behaviour, "Update");
			foreach (var invoke in invokes.Where(i => i.time <= time).ToList())
			{
				invokes.Remove(invoke);
				if (!invoke.owner.destroyed)
					Call(invoke.owner, invoke.method);
			}
			foreach (Coroutine coroutine in coroutines.Where(Ready).ToList())
				Step(coroutine);
			foreach (var destroy in destroys.Where(d => d.time <= time).ToList())
			{
				destroys.Remove(destroy);
				DestroyNow(destroy.target);
			}

			keysDown.Clear();
			buttonsDown.Clear();
			inFrame = false;
			if (sceneToLoad != null)
				LoadPendingScene();
		}

		internal static void LoadScene(string name)
		{
			sceneToLoad = name;
			if (!inFrame)
				LoadPendingScene();
		}

		private static void LoadPendingScene()
		{
			string name = sceneToLoad;
			sceneToLoad = null;
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keep).ToList())
				DestroyNow(go);
			ActiveScene = name;
			scenes[name]();
		}

		internal static void Attach(GameObject go, Component component)
		{
			component.owner = go;
			go.components.Add(component);
			if (component is MonoBehaviour behaviour && !go.prefab)
				behaviours.Add(behaviour);
		}

		/// <summary>
		/// Awake once, then OnEnable, for a behaviour that is in the scene and active.
		/// </summary>
		internal static void Wake(MonoBehaviour behaviour)
		{
			if (behaviour == null || behaviour.gameObject.prefab || !behaviour.gameObject.activeInHierarchy)
				return;
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
			if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
				Call(behaviour, "OnEnable");
		}

		private static void WakeTree(GameObject go)
		{
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
				Wake(behaviour);
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf)
					WakeTree(child.gameObject);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			bool wasActive = go.activeInHierarchy;
			go.activeSelf = value;
			if (!wasActive && go.activeInHierarchy)
				WakeTree(go);
		}

		internal static GameObject GameObjectOf(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;

		/// <summary>
		/// Copies the object with its children and components; references into the copied object point
		/// at the copy. Only fields marked NonSerialized are left out.
		/// </summary>
		internal static T Instantiate<T>(T original, Vector3? position) where T : Object
		{
			var copies = new Dictionary<Object, Object>();
			GameObject copy = Clone(GameObjectOf(original), null, copies);
			foreach (var pair in copies)
				if (pair.Key is Component source)
					for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
						foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!field.IsDefined(typeof(NonSerializedAttribute)))
								field.SetValue(pair.Value, Remap(field.GetValue(source), copies));
			if (position.HasValue)
				copy.transform.position = position.Value;
			if (copy.activeSelf)
				WakeTree(copy);
			return (T)copies[original];
		}

		private static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name,
				source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			copy.tag = source.tag;
			copy.activeSelf = source.activeSelf;
			copy.transform.SetParent(parent);
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component component in source.components.Where(c => !(c is Transform)))
			{
				var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
				Attach(copy, componentCopy);
				copies[component] = componentCopy;
			}
			foreach (Transform child in source.transform.children)
				Clone(child.gameObject, copy.transform, copies);
			return copy;
		}

		private static object Remap(object value, Dictionary<Object, Object> copies)
		{
			if (value is Object obj)
				return copies.TryGetValue(obj, out Object copy) ? copy : value;
			if (value is Object[] array)
			{
				var arrayCopy = (Object[])array.Clone();
				for (int i = 0; i < arrayCopy.Length; i++)
					arrayCopy[i] = (Object)Remap(arrayCopy[i], copies);
				return arrayCopy;
			}
			return value;
		}

		internal static void Destroy(Object obj, float delay) => destroys.Add((obj, time + delay));

		private static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			obj.destroyed = true;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList())
					DestroyNow(child.gameObject);
				foreach (Component component in go.components.ToList())
					DestroyNow(component);
				go.transform.parent?.children.Remove(go.transform);
				objects.Remove(go);
			}
			else if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
				if (component is MonoBehaviour behaviour)
					behaviours.Remove(behaviour);
			}
		}

		private static bool Runs(MonoBehaviour behaviour) => !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

		internal static void Invoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, time + delay));

		/// <summary>
		/// Runs the coroutine to its first yield at once, as Unity does.
		/// </summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = owner };
			coroutine.stack.Push(routine);
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		private static bool Ready(Coroutine coroutine)
		{
			switch (coroutine.waitingFor)
			{
				case Coroutine other: return other.done;
				case WWW www: return www.isDone;
				case WaitForSeconds _: return frame > coroutine.yieldFrame && time >= coroutine.wakeTime;
				default: return frame > coroutine.yieldFrame;
			}
		}

		/// <summary>
		/// A yielded IEnumerator runs nested at once; the coroutine ends with its owner's object.
		/// </summary>
		private static void Step(Coroutine coroutine)
		{
			while (true)
			{
				if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
				{
					End(coroutine);
					return;
				}
				IEnumerator top = coroutine.stack.Peek();
				if (!top.MoveNext())
				{
					coroutine.stack.Pop();
					if (coroutine.stack.Count == 0)
					{
						End(coroutine);
						return;
					}
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					coroutine.stack.Push(nested);
					continue;
				}
				coroutine.waitingFor = top.Current;
				coroutine.yieldFrame = frame;
				if (top.Current is WaitForSeconds wait)
					coroutine.wakeTime = time + wait.seconds;
				return;
			}
		}

		private static void End(Coroutine coroutine)
		{
			coroutine.done = true;
			coroutines.Remove(coroutine);
		}

		/// <summary>
		/// Calls a method by name on the target, whatever its visibility; the value goes to a method that
		/// takes one parameter. Returns what the method returns, or null where there is none.
		/// </summary>
		internal static object Call(object target, string name, object value = null)
		{
			int preferred = value == null ? 0 : 1;
			MethodInfo method = FindMethod(target.GetType(), name, preferred) ?? FindMethod(target.GetType(), name, 1 - preferred);
			if (method == null)
				return null;
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		private static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			if (!methods.TryGetValue((type, name, parameters), out MethodInfo method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
				methods[(type, name, parameters)] = method;
			}
			return method;
		}

		private static void Move<T>(HashSet<T> from, HashSet<T> to)
		{
			to.UnionWith(from);
			from.Clear();
		}

		internal static void Write(string line)
		{
			Log.Add(line);
			if (Echo)
				Console.WriteLine(line);
		}
	}
}
