// Stand-in for Unity's object model: Object (with Instantiate and DontDestroyOnLoad), GameObject,
// Component, Behaviour, MonoBehaviour, the script attributes and the coroutine yields.
// Unity cannot be had here; Engine.cs runs the frames these objects live in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			// Keeps the root of whatever object is given, so a child keeps its whole hierarchy.
			// Unity keeps only root objects and just logs a warning for a child.
			go.transform.root.gameObject.kept = true;
		}

		public static Object Instantiate(Object original)
		{
			Transform source = ((GameObject)original).transform;
			return Instantiate(original, source.position, source.rotation);
		}

		// Copies the whole hierarchy as Unity does: references inside it point at the copies; arrays, lists and
		// [Serializable] class instances are copied; assets and outside objects are shared; [NonSerialized]
		// and private fields of the game's scripts start fresh. Awake runs on the clone.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject is accepted here, and a Component throws InvalidCastException.
			// Unity instead clones the component's object and returns the copy's matching
			// component.
			GameObject source = (GameObject)original;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			foreach(KeyValuePair<object, object> pair in map)
			{
				if(pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			}
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			Engine.Awaken(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.active = source.active;
			go.layer = source.layer;
			go.tag = source.tag;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if(parent != null)
				go.transform.SetParent(parent, false);
			for(int i = 1; i < source.components.Count; i++)
			{
				Component c = (Component)Activator.CreateInstance(source.components[i].GetType(), true);
				go.Attach(c);
				map[source.components[i]] = c;
			}
			foreach(Transform child in source.transform.children)
				CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for(Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach(FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if(f.IsNotSerialized || f.IsInitOnly || (!engineType && !f.IsPublic))
						continue;
					f.SetValue(target, Remap(f.GetValue(source), map));
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if(value == null)
				return null;
			if(value is Object)
				return map.TryGetValue(value, out object copy) ? copy : value;
			Type type = value.GetType();
			if(value is Array array)
			{
				Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
				for(int i = 0; i < array.Length; i++)
					newArray.SetValue(Remap(array.GetValue(i), map), i);
				return newArray;
			}
			if(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach(object item in (IList)value)
					list.Add(Remap(item, map));
				return list;
			}
			if(type.IsClass && type.IsSerializable && !type.FullName.StartsWith("System."))
			{
				object instance = Activator.CreateInstance(type, true);
				CopyFields(value, instance, map);
				return instance;
			}
			return value;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool kept;
		public int layer;
		public string tag = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			Engine.objects.Add(this);
			foreach(Type type in components)
			{
				if(type != typeof(RectTransform))
					AddComponent(type);
			}
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if(active == value)
				return;
			// No OnEnable or OnDisable is sent when activity changes here, unlike Unity, which
			// sends them to enabled scripts.
			bool was = activeInHierarchy;
			active = value;
			if(!was && activeInHierarchy)
				Engine.Awaken(this);
			else if(was && !activeInHierarchy)
				Engine.EndCoroutines();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach(RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if(GetComponent(required.requiredType) == null)
					AddComponent(required.requiredType);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if(!Engine.building && activeInHierarchy && c is MonoBehaviour)
				Engine.Awake((MonoBehaviour)c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if(c is MonoBehaviour)
				Engine.behaviours.Add((MonoBehaviour)c);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach(Component c in components)
			{
				if(type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		// The first active object of that name.
		public static GameObject Find(string name)
		{
			// Matches a plain name only; Unity also accepts a path with slashes, such as a parent
			// name followed by a child name.
			foreach(GameObject go in Engine.objects)
			{
				if(go.name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public bool CompareTag(string tag) { return owner.tag == tag; }

		// Itself first, then its children depth first; inactive objects are left out.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found)
		{
			if(!t.gameObject.activeSelf)
				return;
			foreach(Component c in t.gameObject.components)
			{
				if(c is T)
					found.Add((T)(object)c);
			}
			foreach(Transform child in t.children)
				Collect(child, found);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int readyFrame;
		internal float readyTime;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;

		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;

		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type requiredType;

		/// <summary>
		/// Takes one type only, whereas Unity's attribute also has forms that take two or three
		/// types.
		/// </summary>
		public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {}
}
