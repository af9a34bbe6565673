// Stand-in for the Unity engine: objects, components and transforms, with Unity's null for
// destroyed objects and Instantiate cloning a prefab's whole hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject.objectName : objectName; }
			set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>
		/// Gives the bare name, whereas Unity's Object.ToString adds the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>The components of type T on active scene objects.</summary>
		public static T[] FindObjectsOfType<T>()
		{
			var found = new List<T>();
			foreach (GameObject o in Engine.objects)
				if (!o.destroyed && o.activeInHierarchy)
					foreach (Component c in o.components)
						if (c is T t) found.Add(t);
			return found.ToArray();
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.pendingDestroys.Add(obj); }

		/// <summary>
		/// Clones the prefab's hierarchy into the scene; a new component takes the prefab's public
		/// values, and a reference into the prefab points into the clone.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			// Only a GameObject can be cloned here. Unity also accepts a component, clones its
			// object and returns the clone's matching component.
			GameObject clone = CloneTree((GameObject)original, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (!(pair.Key is Component)) continue;
				// Only public fields are copied, and of those only object references, value types
				// and strings. Unity also copies private [SerializeField] fields and serialized
				// lists and arrays.
				foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					object value = field.GetValue(pair.Key);
					if (value is Object reference)
						field.SetValue(pair.Value, map.TryGetValue(reference, out Object inner) ? inner : reference);
					else if (field.FieldType.IsValueType || field.FieldType == typeof(string))
						field.SetValue(pair.Value, value);
				}
			}
			clone.name = original.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			if (Engine.loaded) Engine.Wake(clone);
			return clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name, source.transform.GetType());
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.active = source.activeSelf;
			map[source] = clone;
			map[source.transform] = clone.transform;
			foreach (Component component in source.components)
				if (component != source.transform)
					map[component] = clone.AddComponent(component.GetType(), false);
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, map).transform.parent = clone.transform;
			return clone;
		}
	}
#pragma warning restore CS0660, CS0661

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		/// <summary>
		/// Any string is accepted here, whereas Unity throws when a tag that is not defined is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>A RectTransform among the types becomes the object's transform.</summary>
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Type transformType = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform);
			AddComponent(transformType, false);
			foreach (Type type in types)
				if (type != transformType)
					AddComponent(type, false);
			Engine.objects.Add(this);
		}

		internal Component AddComponent(Type type, bool wake)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (wake && Engine.loaded && activeInHierarchy && component is MonoBehaviour behaviour)
				Engine.WakeBehaviour(behaviour);
			return component;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T), true); }

		public T GetComponent<T>()
		{
			foreach (Component component in components)
				if (component is T found) return found;
			return default(T);
		}

		/// <summary>
		/// Inactive children are included here, whereas Unity's overload without arguments skips
		/// inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			CollectInChildren(found);
			return found.ToArray();
		}

		void CollectInChildren<T>(List<T> found)
		{
			foreach (Component component in components)
				if (component is T t) found.Add(t);
			foreach (Transform child in transform.children)
				child.gameObject.CollectInChildren(found);
		}

		public void SetActive(bool value)
		{
			active = value;
			if (value && Engine.loaded && activeInHierarchy) Engine.Wake(this);
		}

		/// <summary>Active scene objects only.</summary>
		public static GameObject Find(string name)
		{
			// A name containing '/' is compared as a whole; Unity's GameObject.Find walks it as a
			// path.
			foreach (GameObject o in Engine.objects)
				if (o.name == name && !o.destroyed && o.activeInHierarchy) return o;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(o => o.tag == tag && !o.destroyed && o.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		Transform parentField;

		internal Transform parent
		{
			get { return parentField; }
			set
			{
				if (parentField != null) parentField.children.Remove(this);
				parentField = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Vector3 position
		{
			// Adds only the parents' positions and ignores their rotation and scale, which Unity
			// applies.
			get { return parentField == null ? localPosition : parentField.position + localPosition; }
			set { localPosition = parentField == null ? value : value - parentField.position; }
		}

		internal Vector3 lossyScale
		{
			get
			{
				Vector3 scale = parentField == null ? Vector3.one : parentField.lossyScale;
				return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
			}
		}

		/// <summary>Direct children only, active or not.</summary>
		public Transform Find(string name)
		{
			foreach (Transform child in children)
				if (child.name == name) return child;
			return null;
		}

		public Transform FindChild(string name) { return Find(name); }

		public void Translate(Vector3 translation) { localPosition += translation; }

		/// <summary>Keeps the world position.</summary>
		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			parent = newParent;
			position = world;
		}
	}

	public class RectTransform : Transform
	{
		public Rect rect;
	}
}
