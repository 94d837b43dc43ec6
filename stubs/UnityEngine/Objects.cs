// Stand-in for the Unity engine's scene objects (UnityEngine.dll): objects, components, the transform hierarchy and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string objectName = "";
		internal bool destroyed;
		public virtual string name { get => objectName; set => objectName = value; }
		internal virtual bool alive => !destroyed;
		public static implicit operator bool(Object o) => o != null && o.alive;
		/// <summary>
		/// Takes effect at once here, so the object tests false right away; Unity destroys it after
		/// the current Update loop.
		/// </summary>
		public static void Destroy(Object o) {
			o.destroyed = true;
			if (o is GameObject g) g.transform.parent = null;
		}
		/// <summary>
		/// Only a Material can be copied here; Unity's Instantiate clones any object, a GameObject
		/// with all its components and children.
		/// </summary>
		public static Object Instantiate(Object original) => new Material((Material) original);
		public static Object FindObjectOfType(Type type) => Engine.components.Find(c => type.IsInstanceOfType(c) && c);
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public GameObject() { transform = (Transform) AddComponent(typeof(Transform)); }
		public GameObject(string name) : this() { this.name = name; }
		internal override bool alive => !destroyed && (transform.parent == null || transform.parent.gameObject.alive);
		public Component AddComponent(Type componentType) {
			Component c = (Component) Activator.CreateInstance(componentType);
			c.gameObject = this;
			components.Add(c);
			if (!(c is Transform)) Engine.components.Add(c);
			return c;
		}
		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public Renderer renderer => (Renderer) GetComponent(typeof(Renderer));
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool alive => !destroyed && gameObject.alive;
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public Component[] GetComponentsInChildren(Type type) {
			List<Component> found = new List<Component>();
			Collect(transform, type, found);
			return found.ToArray();
		}
		static void Collect(Transform t, Type type, List<Component> found) {
			found.AddRange(t.gameObject.components.FindAll(type.IsInstanceOfType));
			foreach (Transform child in t.children) Collect(child, type, found);
		}
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Transform parent {
			get => parentTransform;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public Vector3 position {
			get => parent == null ? localPosition : parent.rotation * localPosition + parent.position;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}
		public Quaternion rotation {
			get => parent == null ? localRotation : (parent.rotation * localRotation).normalized;
			set => localRotation = parent == null ? value : (Quaternion.Inverse(parent.rotation) * value).normalized;
		}
		public Vector3 eulerAngles => rotation.eulerAngles;
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = (q * rotation).normalized;
		}
		/// <summary>
		/// Applies no scale, which these transforms lack; Unity's TransformPoint scales the point
		/// too.
		/// </summary>
		public Vector3 TransformPoint(Vector3 point) => rotation * point + position;
		/// <summary>
		/// Looks only at direct children with that exact name; Unity also takes a path such as
		/// "a/b".
		/// </summary>
		public Transform Find(string name) => children.Find(c => c.name == name);
		public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(routine);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => Engine.Run(routine);
		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction {
	}

	public class WaitForSeconds : YieldInstruction {
		internal float seconds, until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Coroutine : YieldInstruction {
		IEnumerator routine;
		object wait;
		internal bool done;
		internal Coroutine(IEnumerator routine) { this.routine = routine; }
		internal bool ready => wait is WaitForSeconds w ? Time.time >= w.until : !(wait is Coroutine c) || c.done;
		internal void Step() {
			try {
				done = !routine.MoveNext();
			} catch (Exception e) {
				done = true;
				Debug.LogException(e);
			}
			if (done) return;
			wait = routine.Current;
			if (wait is IEnumerator nested) wait = Engine.Run(nested);
			if (wait is WaitForSeconds w) w.until = Time.time + w.seconds;
		}
	}
}
