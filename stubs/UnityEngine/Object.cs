// Stands in for Unity's scene objects (Object, GameObject, Component, Transform, MonoBehaviour): only
// the members that the game's scripts and the example call. Unity itself can't run here.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// A deep copy of a GameObject with its children and components, in the scene. References
		/// inside the copy that point into the original point to the copies instead. The copy's
		/// root is named "<name>(Clone)", and Awake runs on the copies once all are made.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			Dictionary<Object, Object> myCopies = new Dictionary<Object, Object>();
			GameObject copy = ((GameObject)original).CopyTree(null, myCopies);
			copy.name = original.name + "(Clone)";
			foreach (Object o in myCopies.Values)
			{
				for (System.Type t = o.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object value = field.GetValue(o) as Object;
						if (value != null && myCopies.ContainsKey(value))
							field.SetValue(o, myCopies[value]);
					}
				}
			}
			foreach (MonoBehaviour behaviour in copy.GetComponentsInChildren<MonoBehaviour>())
				Engine.SendMessage(behaviour, "Awake");
			return copy;
		}

		/// <summary>
		/// The same copy, typed as the original.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		/// <summary>
		/// The object and its children leave the scene at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			foreach (Transform child in ((GameObject)obj).transform.GetDescendants())
				child.gameObject.bDestroyed = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			List<T> myFound = new List<T>();
			foreach (GameObject go in Engine.mySceneObjects)
			{
				if (!go.IsPrefab)
					myFound.AddRange(go.GetComponents<T>());
			}
			return myFound.ToArray();
		}
	}

	public class GameObject : Object
	{
		public Transform transform;
		internal bool bDestroyed;
		internal bool bIsPrefabRoot;
		private List<Component> myComponents = new List<Component>();

		/// <summary>
		/// A new object enters the scene at once.
		/// </summary>
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			Engine.mySceneObjects.Add(this);
		}

		/// <summary>
		/// A prefab is registered with Resources and is never awake, updated, found or touched.
		/// </summary>
		internal bool IsPrefab { get { return transform.root.gameObject.bIsPrefabRoot; } }

		public static GameObject Find(string name)
		{
			return Engine.mySceneObjects.Find(go => go.name == name && !go.IsPrefab);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			myComponents.Add(component);
			if (component is MonoBehaviour && !IsPrefab)
				Engine.SendMessage(component as MonoBehaviour, "Awake");
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return myComponents.Find(c => c is T) as T;
		}

		internal List<T> GetComponents<T>() where T : Component
		{
			return myComponents.FindAll(c => c is T).ConvertAll(c => (T)c);
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> myFound = new List<T>();
			foreach (Transform t in transform.GetDescendants())
				myFound.AddRange(t.gameObject.GetComponents<T>());
			return myFound.ToArray();
		}

		internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> myCopies)
		{
			GameObject copy = new GameObject(name);
			myCopies[this] = copy;
			myCopies[transform] = copy.transform;
			copy.transform.Attach(parent);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in myComponents)
			{
				Component componentCopy = component.Copy();
				componentCopy.gameObject = copy;
				copy.myComponents.Add(componentCopy);
				myCopies[component] = componentCopy;
			}
			foreach (Transform child in transform.myChildren)
				child.gameObject.CopyTree(copy.transform, myCopies);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }

		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class MonoBehaviour : Component
	{
		internal bool bStarted;

		internal override Component Copy()
		{
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.bStarted = false;
			return copy;
		}

		/// <summary>
		/// Runs the first step at once; the rest follow in later frames.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}
	}

	/// <summary>
	/// Position, rotation and scale relative to the parent.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		private Transform myParent;
		internal List<Transform> myChildren = new List<Transform>();

		public Transform root { get { return myParent == null ? this : myParent.root; } }

		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 position
		{
			get { return TransformPoint(Vector3.zero); }
			set { localPosition = myParent == null ? value : myParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return myParent == null ? localRotation : myParent.rotation * localRotation; }
			set { localRotation = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return myParent == null ? localScale : Vector3.Scale(myParent.lossyScale, localScale); }
		}

		/// <summary>
		/// Setting the parent keeps the world position, rotation and scale.
		/// </summary>
		public Transform parent
		{
			get { return myParent; }
			set
			{
				Vector3 vPosition = position;
				Quaternion qRotation = rotation;
				Vector3 vScale = lossyScale;
				Attach(value);
				position = vPosition;
				rotation = qRotation;
				Vector3 vParentScale = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(vScale.x / vParentScale.x, vScale.y / vParentScale.y, vScale.z / vParentScale.z);
			}
		}

		internal void Attach(Transform newParent)
		{
			if (myParent != null)
				myParent.myChildren.Remove(this);
			myParent = newParent;
			if (newParent != null)
				newParent.myChildren.Add(this);
		}

		Vector3 TransformPoint(Vector3 vLocal)
		{
			Vector3 vInParent = localPosition + localRotation * Vector3.Scale(localScale, vLocal);
			return myParent == null ? vInParent : myParent.TransformPoint(vInParent);
		}

		Vector3 InverseTransformPoint(Vector3 vWorld)
		{
			Vector3 vInParent = myParent == null ? vWorld : myParent.InverseTransformPoint(vWorld);
			Vector3 v = Quaternion.Inverse(localRotation) * (vInParent - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		/// <summary>
		/// This transform and all below it.
		/// </summary>
		internal List<Transform> GetDescendants()
		{
			List<Transform> myFound = new List<Transform> { this };
			foreach (Transform child in myChildren)
				myFound.AddRange(child.GetDescendants());
			return myFound;
		}
	}
}
