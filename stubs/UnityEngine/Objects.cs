// Stands in for the Unity engine: objects, components, transforms and the inspector attributes
// that the scripts use, written from their use. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		// Copies a GameObject with its children and its components' public fields; references to
		// parts of the original point to the same parts of the copy.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Dictionary<object, object> copies = new Dictionary<object, object>();
			// Only a GameObject can be copied here: a component passed in fails the cast, while
			// Unity copies its object and returns the copy's component.
			GameObject copy = Copy(((GameObject)original).transform, null, copies);
			copy.name += "(Clone)";
			foreach (KeyValuePair<object, object> pair in copies)
			{
				if (!(pair.Key is Component) || pair.Key is Transform)
					continue;
				// Only public fields are copied; Unity also copies private fields marked for
				// serialization.
				foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					object value = field.GetValue(pair.Key);
					if (value is Object && copies.ContainsKey(value))
						value = copies[value];
					else if (value is Array)
						value = ((Array)value).Clone();
					field.SetValue(pair.Value, value);
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Copy(Transform original, Transform parent, Dictionary<object, object> copies)
		{
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.layer = original.gameObject.layer;
			copy.SetActive(original.gameObject.activeSelf);
			copies[original.gameObject] = copy;
			copies[original] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.localPosition;
			copy.transform.localRotation = original.localRotation;
			copy.transform.localScale = original.localScale;
			foreach (Component c in original.gameObject.components.Where(c => !(c is Transform)))
				copies[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in original.children)
				Copy(child, copy.transform, copies);
			return copy;
		}

		// Takes effect at the end of the frame; the scripts destroy only GameObjects.
		public static void Destroy(Object obj)
		{
			// Destroying a component does nothing here, while Unity removes it from its object.
			if (obj is GameObject)
				Scene.destroyed.Add((GameObject)obj);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Scene.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		/// <summary>
		/// Any string is accepted here, while Unity throws for a tag not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Scene.objects.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get; private set; } = true;

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Unlike Unity, no OnEnable or OnDisable is sent.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			// Unlike Unity, no Awake is sent and the types named by RequireComponent are not
			// added.
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		/// <summary>
		/// Only the getter is overridden, so setting a component's name leaves the GameObject
		/// unrenamed, unlike Unity.
		/// </summary>
		public override string name
		{
			get { return gameObject.name; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		// This object's and all its descendants', depth first.
		public T[] GetComponentsInChildren<T>()
		{
			// Inactive descendants are included, while Unity's default leaves them out.
			List<T> found = new List<T>(gameObject.components.OfType<T>());
			foreach (Transform child in transform.children)
				found.AddRange(child.GetComponentsInChildren<T>());
			return found.ToArray();
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPosition;

		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// A new parent keeps the world position and rotation.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 TransformPoint(Vector3 point)
		{
			point = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parent == null ? point : parent.TransformPoint(point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			if (parent != null)
				point = parent.InverseTransformPoint(point);
			point = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(point.x / localScale.x, point.y / localScale.y, point.z / localScale.z);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		internal List<Repeat> repeats = new List<Repeat>();

		internal class Repeat
		{
			public string method;
			public float next;
			public float rate;
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			repeats.Add(new Repeat { method = methodName, next = Time.time + time, rate = repeatRate });
		}
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) { }
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public class HideInInspector : Attribute
	{
	}
}
