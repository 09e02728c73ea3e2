// Stand-in for Unity 4's UnityEngine (not Unity): objects, components and scripts, kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal Object Copy() { return (Object)MemberwiseClone(); }

		// Clones the object tree; every field that points into the original is pointed at the copy.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned in this stub; Unity's Instantiate also takes
			// components and other objects.
			var source = (GameObject)original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = source.CloneTree(map);
			foreach (object clone in map.Values.ToList())
				Remap(clone, map);
			copy.transform.parentTransform = null;
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeInHierarchy && !Host.building)
				Host.AwakenTree(copy);
			return copy;
		}

		static void Remap(object clone, Dictionary<object, object> map)
		{
			for (Type type = clone.GetType(); type != typeof(object); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = field.GetValue(clone);
					if (value == null || value is string || field.FieldType.IsValueType)
						continue;
					if (map.TryGetValue(value, out object mapped))
						field.SetValue(clone, mapped);
					else if (value is IList list && !(value is Array && value.GetType().GetElementType().IsValueType))
					{
						IList copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType());
						for (int i = 0; i < list.Count; i++)
						{
							object item = list[i] != null && map.TryGetValue(list[i], out object m) ? m : list[i];
							if (copy.Count > i) copy[i] = item; else copy.Add(item);
						}
						field.SetValue(clone, copy);
					}
				}
		}

		/// <summary>
		/// Acts at once and only on a GameObject, so a component passed here is left alone; Unity
		/// can destroy single components and delays destruction to the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is GameObject go)
				go.DestroyTree();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).transform.root.gameObject.keepOnLoad = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		bool active = true;
		internal bool keepOnLoad;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent(typeof(Transform));
			Host.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value && activeInHierarchy && !Host.building)
				Host.AwakenTree(this);
		}

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour && activeInHierarchy && !Host.building)
				Host.AwakenTree(this);
			return component;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }

		public static GameObject Find(string name) { return Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

		internal GameObject CloneTree(Dictionary<object, object> map)
		{
			var copy = (GameObject)Copy();
			map[this] = copy;
			Host.objects.Add(copy);
			foreach (Component c in components)
			{
				Component cc = (Component)c.Copy();
				map[c] = cc;
				if (cc is MonoBehaviour mc)
				{
					mc.awoken = mc.started = false;
					mc.routines = new List<Host.Routine>();
				}
				if (c is Renderer r) map[r.material] = ((Renderer)cc).material = r.material.Clone();
			}
			foreach (Transform child in transform.children)
				child.gameObject.CloneTree(map);
			return copy;
		}

		internal void DestroyTree()
		{
			foreach (Transform child in transform.children.ToList())
				child.gameObject.DestroyTree();
			destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			Host.objects.Remove(this);
			if (transform.parent != null) transform.parent.children.Remove(transform);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
	}

	public class Coroutine { }

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;
		internal List<Host.Routine> routines = new List<Host.Routine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var r = new Host.Routine { body = routine };
			routines.Add(r);
			Host.Advance(this, r);
			return new Coroutine();
		}
	}

	public sealed class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPos;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
			}
		}

		public Transform root { get { return parent == null ? this : parent.root; } }
		public Vector3 position
		{
			// World position is the parent's position plus the local offset, leaving out the
			// parent's rotation and scale, which Unity applies.
			get { return parent == null ? localPos : parent.position + localPos; }
			set { localPos = parent == null ? value : value - parent.position; }
		}
		/// <summary>
		/// Kept per object and does not turn with the parent, unlike Unity, where a child's world
		/// rotation follows its parent.
		/// </summary>
		public Quaternion rotation { get; set; }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }

		/// <summary>
		/// Adds the angles to the Euler triple; Unity composes a turn about local axes, which
		/// differs once more than one axis turns.
		/// </summary>
		public void Rotate(Vector3 eulers) { eulerAngles = eulerAngles + eulers; }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
			float pitch = -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
			eulerAngles = new Vector3(pitch, yaw, 0);
		}
	}
}
