// Stand-in for the Unity engine (not Unity's code): what the engine does around the scripts, made plain.
// Levels registered by the host, the lifecycle messages, frames, coroutines, destroys, copies and pointer input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Host
	{
		internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		/// <summary>
		/// Each frame advances time by this fixed 0.05 s, unlike Unity, where frame length varies.
		/// </summary>
		public const float DeltaTime = 0.05f;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Action> input = new List<Action>();
		static readonly Dictionary<object, Action> levels = new Dictionary<object, Action>();
		static object pendingLevel;
		static int hold;
		internal static float time;
		internal static bool mouseDown;
		internal static KeyCode keyUp;
		internal static string guiClick;

		public static IReadOnlyList<GameObject> Roots { get { return roots; } }

		/// <summary> Registers the builder of a level under its index and its name. </summary>
		public static void RegisterLevel(int index, string name, Action build)
		{
			levels[index] = build;
			levels[name] = build;
		}

		/// <summary> Forgets every object and everything pending, as a new start of the program. </summary>
		public static void Reset()
		{
			foreach (GameObject root in roots.ToArray())
				Kill(root);
			roots.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			input.Clear();
			pendingLevel = null;
		}

		internal static void RequestLevel(object level) { pendingLevel = level; }

		public static void Click(GameObject target, float x = 0, float y = 0) { input.Add(() => PointerClick(target, new Vector2(x, y))); }
		public static void Enter(GameObject target) { input.Add(() => Trigger(target, EventTriggerType.PointerEnter)); }
		public static void Exit(GameObject target) { input.Add(() => Trigger(target, EventTriggerType.PointerExit)); }
		public static void PressKey(KeyCode key) { input.Add(() => keyUp = key); }
		public static void ClickGui(string label) { input.Add(() => guiClick = label); }

		public static void Run(float seconds)
		{
			for (float passed = 0; passed < seconds - DeltaTime / 2; passed += DeltaTime)
				RunFrame();
		}

		public static void RunFrame()
		{
			if (pendingLevel != null)
				LoadLevel();
			foreach (Component c in Live().Where(c => !c.started))
			{
				c.started = true;
				Send(c, "Start");
			}
			foreach (Action action in input.ToArray())
				Safely(action);
			input.Clear();
			Message("Update");
			foreach (Coroutine coroutine in coroutines.ToArray())
				if (coroutines.Contains(coroutine) && time >= coroutine.resumeAt - 0.0001f)
					Step(coroutine);
			Message("LateUpdate");
			GUILayout.Shown.Clear();
			// OnGUI is sent once per frame here, whereas Unity calls it once per GUI event,
			// usually several times a frame.
			Message("OnGUI");
			foreach (Object obj in destroyQueue.ToArray())
				DestroyNow(obj);
			destroyQueue.Clear();
			mouseDown = false;
			keyUp = KeyCode.None;
			guiClick = null;
			time += DeltaTime;
		}

		static void LoadLevel()
		{
			Action build;
			if (!levels.TryGetValue(pendingLevel, out build))
			{
				Debug.LogError(string.Format("Level '{0}' couldn't be loaded because it is not registered", pendingLevel));
				pendingLevel = null;
				return;
			}
			pendingLevel = null;
			foreach (GameObject root in roots.Where(r => !r.kept).ToArray())
			{
				Kill(root);
				roots.Remove(root);
			}
			hold++;
			try { build(); }
			finally { hold--; }
			foreach (GameObject root in roots.ToArray())
				Refresh(root);
		}

		static IEnumerable<Component> Live()
		{
			var found = new List<Component>();
			foreach (GameObject root in roots.ToArray())
				Collect(root, found);
			return found;
		}

		static void Collect(GameObject go, List<Component> found)
		{
			if (!go.live)
				return;
			found.AddRange(go.components);
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, found);
		}

		static void Message(string message)
		{
			foreach (Component c in Live())
				if (c.gameObject.live && !c.destroyed)
					Send(c, message);
		}

		// Awake once, then OnEnable, when an object becomes active in the hierarchy; OnDisable when it stops being so
		internal static void Refresh(GameObject go)
		{
			if (hold > 0)
				return;
			bool now = go.activeInHierarchy && !go.destroyed;
			if (now != go.live)
			{
				go.live = now;
				foreach (Component c in go.components.ToArray())
				{
					if (go.live != now)
						break;
					Activate(c, now);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		internal static void Activate(Component c, bool on)
		{
			if (on)
			{
				if (!c.awoken)
				{
					c.awoken = true;
					Send(c, "Awake");
				}
				if (c.gameObject.live)
					Send(c, "OnEnable");
			}
			else
			{
				// Only OnDisable is sent, even when objects are destroyed or unloaded; Unity also
				// sends OnDestroy, which is never sent here.
				Send(c, "OnDisable");
				coroutines.RemoveAll(r => r.owner == c);
			}
		}

		static void Send(Component c, string message)
		{
			for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
			{
				MethodInfo method = type.GetMethod(message, AnyInstance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (method != null)
				{
					Invoke(method, c, null);
					return;
				}
			}
		}

		internal static void Invoke(MethodBase method, object target, object[] args)
		{
			try
			{
				method.Invoke(target, args);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException);
			}
		}

		static void Safely(Action action)
		{
			try { action(); }
			catch (Exception ex) { Debug.LogException(ex); }
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		static void Step(Coroutine coroutine)
		{
			if (coroutine.owner.destroyed || !coroutine.owner.gameObject.live)
			{
				coroutines.Remove(coroutine);
				return;
			}
			bool more = false;
			try { more = coroutine.routine.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex); }
			if (!more)
			{
				coroutines.Remove(coroutine);
				return;
			}
			var wait = coroutine.routine.Current as WaitForSeconds;
			coroutine.resumeAt = time + (wait != null ? wait.seconds : DeltaTime);
		}

		internal static void Destroy(Object obj)
		{
			if ((object)obj != null && !destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			var go = obj as GameObject;
			if (go != null)
			{
				Kill(go);
				if (go.transform.parentT != null)
					go.transform.parentT.children.Remove(go.transform);
				else
					roots.Remove(go);
				return;
			}
			var c = (Component)obj;
			if (c.gameObject.live)
				Activate(c, false);
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		static void Kill(GameObject go)
		{
			if (go.live)
				foreach (Component c in go.components.ToArray())
					Activate(c, false);
			go.live = false;
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray())
				Kill(child.gameObject);
		}

		// Object.Instantiate: components, their fields and the children copied, references inside the copy moved to the copy
		internal static GameObject Copy(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			hold++;
			GameObject copy;
			try
			{
				copy = CopyObject(original, map);
				foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
					for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
						foreach (FieldInfo field in type.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
							field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
				copy.name = original.name + "(Clone)";
			}
			finally { hold--; }
			Refresh(copy);
			return copy;
		}

		static GameObject CopyObject(GameObject original, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { active = original.active };
			map[original] = copy;
			var from = (RectTransform)original.transform;
			var to = (RectTransform)copy.transform;
			to.localPosition = from.localPosition;
			to.localScale = from.localScale;
			to.localEulerAngles = from.localEulerAngles;
			to.sizeDelta = from.sizeDelta;
			to.pivot = from.pivot;
			map[from] = to;
			foreach (Component c in original.components.Skip(1).Where(c => !c.destroyed))
			{
				var component = (Component)Activator.CreateInstance(c.GetType(), true);
				component.gameObject = copy;
				copy.components.Add(component);
				map[c] = component;
			}
			foreach (Transform child in from.children)
				CopyObject(child.gameObject, map).transform.SetParent(to, false);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var obj = value as Object;
			if ((object)obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			var unityEvent = value as Events.UnityEventBase;
			if (unityEvent != null)
				return unityEvent.Copy(v => Remap(v, map));
			var entries = value as List<EventTrigger.Entry>;
			if (entries != null)
				return entries.Select(e => new EventTrigger.Entry { eventID = e.eventID, callback = (EventTrigger.TriggerEvent)Remap(e.callback, map) }).ToList();
			return value;
		}

		// pointer input, as the event system sends it
		static void PointerClick(GameObject target, Vector2 offset)
		{
			mouseDown = true;
			if (target == null || !target.activeInHierarchy)
				return;
			// The click goes straight to the given object, whereas Unity's event system raycasts
			// from the pointer and picks the topmost graphic under it.
			Vector2 point = ScreenPosition(target.transform) + offset;
			if (target.GetComponents<ICanvasRaycastFilter>().Any(f => !f.IsRaycastLocationValid(point, null)))
				return;
			var selectable = target.GetComponent<Selectable>();
			if (selectable != null && !selectable.interactable)
				return;
			Trigger(target, EventTriggerType.PointerClick);
			var button = target.GetComponent<Button>();
			if (button != null)
				button.onClick.Invoke();
			var toggle = target.GetComponent<Toggle>();
			if (toggle != null)
				toggle.isOn = !toggle.isOn;
		}

		static void Trigger(GameObject target, EventTriggerType type)
		{
			if (target == null || !target.activeInHierarchy)
				return;
			foreach (EventTrigger trigger in target.GetComponents<EventTrigger>().ToArray())
				foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == type).ToArray())
					entry.callback.Invoke(new BaseEventData());
		}

		internal static Vector2 ScreenPosition(Transform transform)
		{
			Vector2 position = Vector2.zero;
			for (Transform t = transform; t != null; t = t.parentT)
				position = new Vector2(position.x + t.localPosition.x, position.y + t.localPosition.y);
			return position;
		}
	}
}
