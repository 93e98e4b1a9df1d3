// Stand-in for the Unity engine's player loop: the scene's objects, prefabs kept by name, scene
// loading, cloning, messages sent by reflection, coroutines, trigger physics and the frame. The
// start (Game/) drives it; the game's scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		private static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		private static readonly List<Component> pendingAwake = new List<Component>();
		private static readonly List<Component> pendingStart = new List<Component>();
		private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static HashSet<Tuple<Collider2D, Collider2D>> contacts = new HashSet<Tuple<Collider2D, Collider2D>>();
		private static bool loading;

		/// <summary>
		/// While set, new objects are prefab parts: kept out of the scene and sent no messages.
		/// </summary>
		public static bool buildingPrefabs;
		public static string sceneName { get; private set; }

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				MarkDestroyed(go);
			}
			objects.Clear();
			prefabs.Clear();
			scenes.Clear();
			pendingAwake.Clear();
			pendingStart.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			contacts.Clear();
			sceneName = null;
			Time.frameCount = 0;
			Time.time = 0f;
			Input.Reset();
		}

		public static void AddPrefab(GameObject prefab)
		{
			prefabs[prefab.name] = prefab;
		}

		internal static GameObject Prefab(string name)
		{
			GameObject prefab;
			return prefabs.TryGetValue(name, out prefab) ? prefab : null;
		}

		public static void AddScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// <summary>
		/// Destroys all but the objects kept on load, builds the scene, wakes it and, after the first
		/// scene, sends OnLevelWasLoaded with the scene's index.
		/// </summary>
		public static void LoadScene(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0)
			{
				throw new ArgumentException("no scene " + name);
			}
			bool first = sceneName == null;
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.transform.root.gameObject.keepOnLoad)
				{
					Remove(go);
				}
			}
			sceneName = name;
			loading = true;
			scenes[index].Value();
			loading = false;
			foreach (Component c in pendingAwake.ToArray())
			{
				Wake(c);
			}
			pendingAwake.Clear();
			if (!first)
			{
				Broadcast("OnLevelWasLoaded", index);
			}
		}

		internal static void Register(GameObject go)
		{
			if (!buildingPrefabs)
			{
				go.inScene = true;
				objects.Add(go);
			}
		}

		internal static void Added(Component c)
		{
			if (!c.gameObject.inScene)
			{
				return;
			}
			if (loading)
			{
				pendingAwake.Add(c);
			}
			else
			{
				Wake(c);
			}
		}

		internal static void Activated(GameObject go)
		{
			if (!go.inScene || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				Wake(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Activated(child.gameObject);
			}
		}

		private static void Wake(Component c)
		{
			if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy)
			{
				return;
			}
			// Only Awake is sent here, while Unity also sends OnEnable right after Awake to an
			// enabled behaviour.
			c.awoken = true;
			if (c is Behaviour)
			{
				pendingStart.Add(c);
				Send(c, "Awake");
			}
		}

		/// <summary>
		/// Calls the named method of any access, if the component has it. A method without
		/// parameters also takes a message that carries arguments.
		/// </summary>
		public static void Send(Component c, string method, params object[] args)
		{
			MethodInfo m = Method(c.GetType(), method);
			if (m == null || c.destroyed)
			{
				return;
			}
			try
			{
				m.Invoke(c, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static MethodInfo Method(Type type, string name)
		{
			Tuple<Type, string> key = Tuple.Create(type, name);
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (Type t = type; found == null && t != null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name)
						{
							found = m;
							break;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}

		/// <summary>
		/// Sends the message to every component of every active object in the scene.
		/// </summary>
		public static void Broadcast(string method, params object[] args)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components.ToArray())
					{
						if (c is Behaviour && ((Behaviour)c).enabled)
						{
							Send(c, method, args);
						}
					}
				}
			}
		}

		/// <summary>
		/// Clones the object's hierarchy. References inside the clone point into the clone; public
		/// fields of scripts and all fields of engine components are copied.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy = CloneObject(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			loading = wasLoading;
			if (!loading)
			{
				List<Component> toWake = new List<Component>(pendingAwake);
				pendingAwake.Clear();
				foreach (Component c in toWake)
				{
					Wake(c);
				}
			}
			return map[original];
		}

		private static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.SetActive(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (!(c is Transform) && !c.destroyed)
				{
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.owner = copy;
					copy.components.Add(cc);
					map[c] = cc;
				}
			}
			foreach (Component c in source.components)
			{
				if (map.ContainsKey(c) && !(c is Transform))
				{
					Added((Component)map[c]);
				}
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneObject(child.gameObject, map);
				childCopy.transform.parent = copy.transform;
				childCopy.transform.localPosition = child.localPosition;
				childCopy.transform.localRotation = child.localRotation;
			}
			return copy;
		}

		private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			bool engine = from.GetType().Assembly == typeof(Host).Assembly;
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || (!engine && t.Assembly != typeof(Host).Assembly && (!f.IsPublic || f.IsInitOnly)))
					{
						continue;
					}
					// A public List or other reference field is copied by reference, so the
					// original and the clone share it, and private fields of scripts are never
					// copied; Unity serializes such fields into fresh copies and also copies
					// private fields marked SerializeField.
					object value = f.GetValue(from);
					Array array = value as Array;
					if (array != null)
					{
						Array copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
						{
							copy.SetValue(Remap(copy.GetValue(i), map), i);
						}
						value = copy;
					}
					f.SetValue(to, Remap(value, map));
				}
			}
		}

		private static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			return !ReferenceEquals(o, null) && map.TryGetValue(o, out mapped) ? mapped : value;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (!ReferenceEquals(obj, null))
			{
				pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
			}
		}

		private static void Remove(Object obj)
		{
			// Removal sends no OnDisable or OnDestroy, unlike Unity's Destroy.
			if (obj.destroyed)
			{
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			GameObject go = (GameObject)obj;
			foreach (Transform child in go.transform.children.ToArray())
			{
				Remove(child.gameObject);
			}
			go.transform.parent = null;
			objects.Remove(go);
			MarkDestroyed(go);
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
			{
				c.destroyed = true;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			if (Step(co))
			{
				coroutines.Add(co);
			}
			return co;
		}

		private static bool Step(Coroutine co)
		{
			if (!co.routine.MoveNext())
			{
				return false;
			}
			// Only WaitForSeconds is recognised, so any other yielded value resumes in the next
			// frame, including a Coroutine returned by StartCoroutine; Unity waits for a yielded
			// Coroutine to finish.
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			co.resumeAt = Time.time + Math.Max(wait != null ? wait.seconds - 0.0001f : 0f, Time.deltaTime / 2);
			return true;
		}

		/// <summary>
		/// One frame: pending Starts, FixedUpdate, physics, Update, coroutines, LateUpdate, destroys.
		/// </summary>
		public static void Frame()
		{
			Time.frameCount++;
			foreach (Component c in pendingStart.ToArray())
			{
				if (c.destroyed)
				{
					pendingStart.Remove(c);
				}
				else if (c.gameObject.activeInHierarchy && (!(c is Behaviour) || ((Behaviour)c).enabled))
				{
					pendingStart.Remove(c);
					c.started = true;
					Send(c, "Start");
				}
			}
			// FixedUpdate and the physics step run exactly once per frame, unlike Unity, which can
			// run them zero or several times depending on elapsed time.
			Each("FixedUpdate");
			Physics();
			Each("Update");
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					coroutines.Remove(co);
				}
				else if (Time.time >= co.resumeAt && !Step(co))
				{
					coroutines.Remove(co);
				}
			}
			Each("LateUpdate");
			foreach (KeyValuePair<Object, float> pair in pendingDestroy.ToArray())
			{
				if (pair.Value <= Time.time + 0.0001f)
				{
					pendingDestroy.Remove(pair);
					Remove(pair.Key);
				}
			}
			Time.time += Time.deltaTime;
		}

		private static void Each(string method)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b != null && b.started && b.enabled)
					{
						Send(c, method);
					}
				}
			}
		}

		/// <summary>
		/// Moves bodies by their velocity, then sends trigger messages for pairs where one collider is
		/// a trigger and one has a body. Colliders do not block.
		/// </summary>
		private static void Physics()
		{
			// Non-trigger colliders never produce OnCollision messages, and the boxes ignore
			// rotation, whereas Unity's 2D physics resolves such collisions and reports them.
			List<Collider2D> colliders = new List<Collider2D>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					Rigidbody2D body = c as Rigidbody2D;
					if (body != null)
					{
						body.Step(Time.fixedDeltaTime);
					}
					Collider2D col = c as Collider2D;
					if (col != null && col.enabled)
					{
						colliders.Add(col);
						bodies.Add(col.attachedRigidbody);
					}
				}
			}
			HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider2D a = colliders[i];
				Rigidbody2D bodyA = bodies[i];
				if (bodyA == null)
				{
					continue;
				}
				for (int j = 0; j < colliders.Count; j++)
				{
					Collider2D b = colliders[j];
					Rigidbody2D bodyB = bodies[j];
					if ((bodyB != null && j <= i) || bodyA == bodyB || !(a.isTrigger || b.isTrigger) || !a.bounds.Intersects(b.bounds))
					{
						continue;
					}
					now.Add(Tuple.Create(a, b));
				}
			}
			foreach (Tuple<Collider2D, Collider2D> pair in now)
			{
				Contact(pair, contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			}
			foreach (Tuple<Collider2D, Collider2D> pair in contacts)
			{
				if (!now.Contains(pair) && !pair.Item1.destroyed && !pair.Item2.destroyed)
				{
					Contact(pair, "OnTriggerExit2D");
				}
			}
			contacts = now;
		}

		private static void Contact(Tuple<Collider2D, Collider2D> pair, string method)
		{
			foreach (Component c in pair.Item1.gameObject.components.ToArray())
			{
				if (c is MonoBehaviour && !pair.Item2.destroyed)
				{
					Send(c, method, pair.Item2);
				}
			}
			foreach (Component c in pair.Item2.gameObject.components.ToArray())
			{
				if (c is MonoBehaviour && !pair.Item1.destroyed)
				{
					Send(c, method, pair.Item1);
				}
			}
		}
	}
}
