// Stand-in for the Unity engine: objects, game objects, components and the scene they live in.
// The scene is the list of live game objects; Instantiate copies a hierarchy with its components'
// fields, pointing references inside the copied hierarchy at the copies, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string name_ = "";
		internal bool bDestroyed_;

		// a component's name is its game object's
		public string name
		{
			get { Component c = this as Component; return c != null && c.pGameObject_ != null ? c.pGameObject_.name : name_; }
			set { Component c = this as Component; if (c != null && c.pGameObject_ != null) c.pGameObject_.name = value; else name_ = value; }
		}

		private static bool alive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.bDestroyed_;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			// a destroyed object compares equal to null
			if (ReferenceEquals(b, null)) return !alive(a);
			if (ReferenceEquals(a, null)) return !alive(b);
			return false;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return alive(o); }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// A component's name is kept on its game object, so name_ stays empty and this prints "
		/// (Transform)". Unity prints the game object's name with the namespace-qualified type, as
		/// "Cube (UnityEngine.Transform)".
		/// </summary>
		public override string ToString() { return name_ + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj)
		{
			if (!alive(obj)) return;
			Scene.destroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (alive(obj)) Scene.destroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject pObject = target as GameObject;
			if (pObject == null && target is Component) pObject = ((Component)target).gameObject;
			if (pObject != null) pObject.transform.root.gameObject.bKeepOnLoad_ = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> pFound = new List<Object>();
			foreach (GameObject pObject in Scene.all())
			{
				if (!pObject.activeInHierarchy) continue;
				if (type.IsInstanceOfType(pObject)) pFound.Add(pObject);
				foreach (Component pComponent in pObject.components())
				{
					if (type.IsInstanceOfType(pComponent)) pFound.Add(pComponent);
				}
			}
			Array pArray = Array.CreateInstance(type, pFound.Count);
			for (int i = 0; i < pFound.Count; i++) pArray.SetValue(pFound[i], i);
			return (Object[])pArray;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject) return Scene.clone((GameObject)original);
			if (original is Component) return Scene.clone(((Component)original).gameObject).GetComponent(original.GetType());
			// Any other Object, such as one made with new Object(), comes back as the same
			// instance in this stub, while Unity's Instantiate returns a new clone.
			return original;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object pCopy = Instantiate(original);
			Transform pTransform = pCopy is GameObject ? ((GameObject)pCopy).transform : ((Component)pCopy).transform;
			pTransform.position = position;
			pTransform.rotation = rotation;
			return pCopy;
		}
	}

	public sealed class GameObject : Object
	{
		private readonly List<Component> pComponents_ = new List<Component>();
		private bool bActiveSelf_ = true;
		internal bool bKeepOnLoad_;
		/// <summary>
		/// Being a plain field, this accepts any string, whereas Unity's tag setter throws for a
		/// tag that is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			addComponent(new Transform());
			Scene.register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal IEnumerable<Component> components() { return pComponents_.ToArray(); }

		internal void addComponent(Component pComponent)
		{
			pComponent.pGameObject_ = this;
			pComponents_.Add(pComponent);
		}

		internal void removeComponent(Component pComponent) { pComponents_.Remove(pComponent); }

		public Transform transform { get { return (Transform)pComponents_[0]; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public bool activeSelf { get { return bActiveSelf_; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					if (!t.gameObject.bActiveSelf_) return false;
				}
				return !bDestroyed_;
			}
		}

		public void SetActive(bool value)
		{
			if (bActiveSelf_ == value) return;
			if (!value) Scene.deactivating(this);
			bActiveSelf_ = value;
			if (value) Scene.activated(this);
		}

		public Component AddComponent(Type componentType)
		{
			Component pComponent = (Component)Activator.CreateInstance(componentType, true);
			addComponent(pComponent);
			Scene.added(pComponent);
			return pComponent;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component pComponent in pComponents_)
			{
				if (type.IsInstanceOfType(pComponent) && !pComponent.bDestroyed_) return pComponent;
			}
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component pComponent in pComponents_)
			{
				if (pComponent.GetType().Name == type && !pComponent.bDestroyed_) return pComponent;
			}
			return null;
		}

		public Component GetComponentInChildren(Type type)
		{
			if (activeInHierarchy)
			{
				Component pFound = GetComponent(type);
				if (pFound != null) return pFound;
			}
			foreach (Transform pChild in transform)
			{
				Component pFound = pChild.gameObject.GetComponentInChildren(type);
				if (pFound != null) return pFound;
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> pFound = new List<T>();
			collect(pFound, includeInactive);
			return pFound.ToArray();
		}

		private void collect<T>(List<T> pFound, bool includeInactive) where T : Component
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component pComponent in pComponents_)
			{
				if (pComponent is T && !pComponent.bDestroyed_) pFound.Add((T)pComponent);
			}
			foreach (Transform pChild in transform) pChild.gameObject.collect(pFound, includeInactive);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		/// Calls methodName on every MonoBehaviour of this object that has it, with value when the
		/// method takes one argument; logs an error when none has it, as Unity does.
		public void SendMessage(string methodName, object value)
		{
			bool bReceived = false;
			foreach (Component pComponent in pComponents_.ToArray())
			{
				if (!(pComponent is MonoBehaviour) || pComponent.bDestroyed_) continue;
				MethodInfo pMethod = Scene.findMethod(pComponent.GetType(), methodName, value);
				if (pMethod == null) continue;
				bReceived = true;
				object[] args = pMethod.GetParameters().Length == 0 ? null : new object[] { value };
				Scene.invoke(pComponent, pMethod, args);
			}
			if (!bReceived)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			string[] sParts = name.TrimStart('/').Split('/');
			foreach (GameObject pObject in Scene.all())
			{
				if (pObject.name != sParts[0] || pObject.transform.parent != null || !pObject.activeInHierarchy) continue;
				Transform pFound = sParts.Length == 1 ? pObject.transform : pObject.transform.Find(name.TrimStart('/').Substring(sParts[0].Length + 1));
				if (pFound != null && pFound.gameObject.activeInHierarchy) return pFound.gameObject;
			}
			if (sParts.Length == 1)
			{
				foreach (GameObject pObject in Scene.all())
				{
					if (pObject.name == name && pObject.activeInHierarchy) return pObject;
				}
			}
			return null;
		}

		/// <summary>
		/// An undefined tag simply matches nothing here and gives an empty array, whereas Unity
		/// throws a UnityException for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> pFound = new List<GameObject>();
			foreach (GameObject pObject in Scene.all())
			{
				if (pObject.tag == tag && pObject.activeInHierarchy) pFound.Add(pObject);
			}
			return pFound.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject pGameObject_;

		public GameObject gameObject { get { return pGameObject_; } }
		public Transform transform { get { return pGameObject_.transform; } }
		public Renderer renderer { get { return pGameObject_.renderer; } }
		public Collider collider { get { return pGameObject_.collider; } }
		public Camera camera { get { return pGameObject_.camera; } }
		public AudioSource audio { get { return pGameObject_.audio; } }
		public string tag { get { return pGameObject_.tag; } set { pGameObject_.tag = value; } }

		public Component GetComponent(Type type) { return pGameObject_.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return pGameObject_.GetComponent<T>(); }
		public Component GetComponent(string type) { return pGameObject_.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return pGameObject_.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return pGameObject_.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName) { pGameObject_.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { pGameObject_.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Being a plain field in this stub, switching it calls no OnEnable or OnDisable, unlike
		/// Unity's enabled property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		/// Runs the routine up to its first yield now; the frame loop resumes it after that.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine pCoroutine = new Coroutine(this, routine);
			Scene.startCoroutine(pCoroutine);
			return pCoroutine;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo pMethod = Scene.findMethod(GetType(), methodName, null);
			return StartCoroutine((IEnumerator)Scene.invoke(this, pMethod, null));
		}

		public void StopAllCoroutines() { Scene.stopCoroutines(this); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		private Transform pParent_;
		private readonly List<Transform> pChildren_ = new List<Transform>();
		private Vector3 vLocalPosition_ = Vector3.zero;
		private Quaternion qLocalRotation_ = Quaternion.identity;
		private Vector3 vLocalScale_ = Vector3.one;

		public Transform parent
		{
			get { return pParent_; }
			set
			{
				// keeps the world position, rotation and scale, as Unity does
				Vector3 vPosition = position;
				Quaternion qRotation = rotation;
				Vector3 vScale = lossyScale;
				if (pParent_ != null) pParent_.pChildren_.Remove(this);
				pParent_ = value;
				if (value != null) value.pChildren_.Add(this);
				position = vPosition;
				rotation = qRotation;
				Vector3 vParentScale = value != null ? value.lossyScale : Vector3.one;
				vLocalScale_ = new Vector3(div(vScale.x, vParentScale.x), div(vScale.y, vParentScale.y), div(vScale.z, vParentScale.z));
			}
		}

		private static float div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.pParent_ != null) t = t.pParent_;
				return t;
			}
		}

		public int childCount { get { return pChildren_.Count; } }
		public Transform GetChild(int index) { return pChildren_[index]; }
		internal void detachChild(Transform pChild) { pChildren_.Remove(pChild); }

		public Vector3 localPosition { get { return vLocalPosition_; } set { vLocalPosition_ = value; } }
		public Quaternion localRotation { get { return qLocalRotation_; } set { qLocalRotation_ = value; } }
		public Vector3 localScale { get { return vLocalScale_; } set { vLocalScale_ = value; } }

		public Vector3 lossyScale
		{
			get { return pParent_ == null ? vLocalScale_ : Vector3.Scale(pParent_.lossyScale, vLocalScale_); }
		}

		public Quaternion rotation
		{
			get { return pParent_ == null ? qLocalRotation_ : pParent_.rotation * qLocalRotation_; }
			set { qLocalRotation_ = pParent_ == null ? value : inverse(pParent_.rotation) * value; }
		}

		public Vector3 position
		{
			get { return pParent_ == null ? vLocalPosition_ : pParent_.TransformPoint(vLocalPosition_); }
			set { vLocalPosition_ = pParent_ == null ? value : pParent_.InverseTransformPoint(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		private static Quaternion inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 v = inverse(rotation) * (point - position);
			Vector3 s = lossyScale;
			return new Vector3(div(v.x, s.x), div(v.y, s.y), div(v.z, s.z));
		}

		/// Finds a child by name, or a descendant by a path of names separated by '/'.
		public Transform Find(string name)
		{
			Transform pCurrent = this;
			foreach (string sPart in name.Split('/'))
			{
				Transform pNext = null;
				foreach (Transform pChild in pCurrent.pChildren_)
				{
					if (pChild.gameObject.name == sPart && !pChild.bDestroyed_) { pNext = pChild; break; }
				}
				if (pNext == null) return null;
				pCurrent = pNext;
			}
			return pCurrent;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return pChildren_.ToArray().GetEnumerator(); }
	}
}
