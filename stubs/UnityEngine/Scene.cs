// Stand-in for the Unity engine: the running scene behind the objects. It keeps the live game
// objects, destroys at the end of the frame, copies hierarchies for Instantiate, finds and calls
// message methods by name, and keeps the coroutines that the frame loop resumes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scene
	{
		private static readonly List<GameObject> pObjects_ = new List<GameObject>();
		private static readonly List<Object> pToDestroy_ = new List<Object>();
		internal static readonly List<Coroutine> pCoroutines_ = new List<Coroutine>();
		private const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// Set while a scene is being built: components added then wait for awakeAll.
		internal static bool bLoading_;
		internal static readonly List<MonoBehaviour> pToAwake_ = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> pToStart_ = new List<MonoBehaviour>();

		internal static void register(GameObject pObject) { pObjects_.Add(pObject); }

		/// Builds an asset (a prefab): its objects are not in the scene and its behaviours never
		/// wake; their fields are as Unity's serializer leaves them, for Instantiate to copy.
		internal static GameObject asset(Func<GameObject> build)
		{
			int iObjects = pObjects_.Count, iAwake = pToAwake_.Count;
			bool bLoading = bLoading_;
			bLoading_ = true;
			GameObject pAsset;
			try
			{
				pAsset = build();
			}
			finally
			{
				bLoading_ = bLoading;
			}
			List<MonoBehaviour> pNew = pToAwake_.GetRange(iAwake, pToAwake_.Count - iAwake);
			pToAwake_.RemoveRange(iAwake, pToAwake_.Count - iAwake);
			pObjects_.RemoveRange(iObjects, pObjects_.Count - iObjects);
			foreach (MonoBehaviour b in pNew) serializeDefaults(b, 0);
			return pAsset;
		}

		/// Tears the scene down: every object but those kept on load (all of them when bAll).
		internal static void unload(bool bAll)
		{
			foreach (GameObject pObject in all())
			{
				if (bAll || (pObject.transform.root.gameObject.bKeepOnLoad_ == false)) destroyNow(pObject);
			}
			pToDestroy_.Clear();
			pToAwake_.RemoveAll(b => b.bDestroyed_);
			pToStart_.RemoveAll(b => b.bDestroyed_);
			pCoroutines_.RemoveAll(c => c.pOwner_.bDestroyed_);
		}

		internal static GameObject[] all() { return pObjects_.ToArray(); }

		internal static void destroy(Object pObject)
		{
			if (!pToDestroy_.Contains(pObject)) pToDestroy_.Add(pObject);
		}

		/// Ends the frame: what Destroy was given goes now, with its children and components.
		internal static void flushDestroyed()
		{
			Object[] pObjects = pToDestroy_.ToArray();
			pToDestroy_.Clear();
			foreach (Object pObject in pObjects) destroyNow(pObject);
		}

		internal static void destroyNow(Object pObject)
		{
			if (pObject.bDestroyed_) return;
			GameObject pGameObject = pObject as GameObject;
			if (pGameObject != null)
			{
				foreach (Transform pChild in pGameObject.transform) destroyNow(pChild.gameObject);
				foreach (Component pComponent in pGameObject.components())
				{
					if (pComponent is MonoBehaviour) disable((MonoBehaviour)pComponent);
					pComponent.bDestroyed_ = true;
					if (pComponent is MonoBehaviour) call((MonoBehaviour)pComponent, "OnDestroy");
				}
				Transform pParent = pGameObject.transform.parent;
				if (pParent != null) pParent.detachChild(pGameObject.transform);
				pObjects_.Remove(pGameObject);
			}
			else if (pObject is Component)
			{
				if (pObject is MonoBehaviour) disable((MonoBehaviour)pObject);
				((Component)pObject).gameObject.removeComponent((Component)pObject);
				if (pObject is MonoBehaviour) call((MonoBehaviour)pObject, "OnDestroy");
			}
			pObject.bDestroyed_ = true;
		}

		/// A component joined a live object: Awake now, Start before its first Update.
		internal static void added(Component pComponent)
		{
			MonoBehaviour pBehaviour = pComponent as MonoBehaviour;
			if (pBehaviour == null) return;
			if (bLoading_ || !pComponent.gameObject.activeInHierarchy)
			{
				pToAwake_.Add(pBehaviour);
				return;
			}
			awake(pBehaviour);
		}

		/// An object was set active: what it holds that was awake and enabled gets OnEnable, and
		/// what waited for it wakes.
		internal static void activated(GameObject pObject)
		{
			foreach (MonoBehaviour pBehaviour in pObject.GetComponentsInChildren<MonoBehaviour>())
			{
				if (live(pBehaviour)) call(pBehaviour, "OnEnable");
			}
			foreach (MonoBehaviour pBehaviour in pToAwake_.ToArray())
			{
				if (pBehaviour.gameObject.activeInHierarchy && !bLoading_)
				{
					awake(pBehaviour);
				}
			}
		}

		/// An object is about to be set inactive: what it holds that is awake, enabled and active
		/// gets OnDisable.
		internal static void deactivating(GameObject pObject)
		{
			foreach (MonoBehaviour pBehaviour in pObject.GetComponentsInChildren<MonoBehaviour>()) disable(pBehaviour);
		}

		private static void disable(MonoBehaviour pBehaviour)
		{
			if (live(pBehaviour)) call(pBehaviour, "OnDisable");
		}

		/// Awake, enabled and active in the scene.
		private static bool live(MonoBehaviour pBehaviour)
		{
			return !pBehaviour.bDestroyed_ && pBehaviour.enabled && !pToAwake_.Contains(pBehaviour) && pBehaviour.gameObject.activeInHierarchy && pObjects_.Contains(pBehaviour.gameObject);
		}

		/// Awake, then OnEnable when the behaviour is enabled.
		internal static void awake(MonoBehaviour pBehaviour)
		{
			pToAwake_.Remove(pBehaviour);
			pToStart_.Add(pBehaviour);
			call(pBehaviour, "Awake");
			if (pBehaviour.enabled && !pBehaviour.bDestroyed_) call(pBehaviour, "OnEnable");
		}

		/// Calls a message method by name if the behaviour has one with no parameters.
		internal static object call(MonoBehaviour pBehaviour, string sMessage)
		{
			MethodInfo pMethod = pBehaviour.GetType().GetMethod(sMessage, ANY, null, Type.EmptyTypes, null);
			return pMethod == null ? null : invoke(pBehaviour, pMethod, null);
		}

		internal static MethodInfo findMethod(Type type, string sName, object value)
		{
			MethodInfo pNoArgs = null;
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (MethodInfo pMethod in t.GetMethods(ANY | BindingFlags.DeclaredOnly))
				{
					if (pMethod.Name != sName) continue;
					ParameterInfo[] pParams = pMethod.GetParameters();
					if (pParams.Length == 1 && (value == null ? !pParams[0].ParameterType.IsValueType : pParams[0].ParameterType.IsInstanceOfType(value)))
					{
						return pMethod;
					}
					if (pParams.Length == 0 && pNoArgs == null) pNoArgs = pMethod;
				}
			}
			return pNoArgs;
		}

		/// Calls into the game; what the game throws is logged and the frame goes on, as in Unity.
		internal static object invoke(object pTarget, MethodInfo pMethod, object[] args)
		{
			try
			{
				return pMethod.Invoke(pTarget, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static void startCoroutine(Coroutine pCoroutine)
		{
			if (pCoroutine.step(0f)) pCoroutines_.Add(pCoroutine);
		}

		internal static void stopCoroutines(MonoBehaviour pOwner)
		{
			pCoroutines_.RemoveAll(c => c.pOwner_ == pOwner);
		}

		/// What Unity's serializer gives a behaviour of a scene or prefab: each public field it
		/// serializes that is null gets a value (a string "", a GUIStyle, an empty array or list, an
		/// instance of a [Serializable] class with its own fields filled the same way); references
		/// to engine objects stay as the scene set them.
		internal static void serializeDefaults(object pTarget, int iDepth)
		{
			if (iDepth > 7) return;
			for (Type t = pTarget.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo pField in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (pField.IsInitOnly || (pField.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					object value = pField.GetValue(pTarget);
					if (value != null)
					{
						if (serializable(pField.FieldType) && !pField.FieldType.IsValueType && !(value is string) && !(value is Array) && !(value is IList)) serializeDefaults(value, iDepth + 1);
						continue;
					}
					Type type = pField.FieldType;
					if (type == typeof(string)) value = "";
					else if (type.IsArray && (serializable(type.GetElementType()) || typeof(Object).IsAssignableFrom(type.GetElementType()))) value = Array.CreateInstance(type.GetElementType(), 0);
					else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
					else if (serializable(type))
					{
						value = newSerializable(type);
						serializeDefaults(value, iDepth + 1);
					}
					if (value != null) pField.SetValue(pTarget, value);
				}
			}
		}

		/// A new instance as Unity's serializer makes one: through its parameterless constructor
		/// where it has one, else without a constructor.
		private static object newSerializable(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		/// A class Unity serializes by value: [Serializable] and not an engine object, or a GUIStyle.
		private static bool serializable(Type type)
		{
			if (type == typeof(GUIStyle) || type == typeof(RectOffset)) return true;
			return type.IsClass && !type.IsAbstract && (type.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(type)
				&& !typeof(Delegate).IsAssignableFrom(type) && type.Namespace == null;
		}

		/// Copies a hierarchy: every game object and component, the public fields of each component
		/// with references inside the hierarchy pointed at the copies.
		internal static GameObject clone(GameObject pOriginal)
		{
			Dictionary<Object, Object> pMap = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pPairs = new List<KeyValuePair<Component, Component>>();
			GameObject pCopy = copyObjects(pOriginal, null, pMap, pPairs);
			pCopy.name = pOriginal.name + "(Clone)";
			bool bLoading = bLoading_;
			bLoading_ = true;
			foreach (KeyValuePair<Component, Component> pPair in pPairs)
			{
				copyFields(pPair.Key, pPair.Value, pMap);
				Renderer pRenderer = pPair.Key as Renderer;
				if (pRenderer != null) ((Renderer)pPair.Value).materials = Array.ConvertAll(pRenderer.materials, m => m.copy());
			}
			bLoading_ = bLoading;
			foreach (KeyValuePair<Component, Component> pPair in pPairs) added(pPair.Value);
			return pCopy;
		}

		private static GameObject copyObjects(GameObject pSource, Transform pParent, Dictionary<Object, Object> pMap, List<KeyValuePair<Component, Component>> pPairs)
		{
			GameObject pCopy = new GameObject(pSource.name);
			pCopy.tag = pSource.tag;
			pCopy.layer = pSource.layer;
			pCopy.SetActive(pSource.activeSelf);
			pMap[pSource] = pCopy;
			pMap[pSource.transform] = pCopy.transform;
			if (pParent != null) pCopy.transform.parent = pParent;
			pCopy.transform.localPosition = pSource.transform.localPosition;
			pCopy.transform.localRotation = pSource.transform.localRotation;
			pCopy.transform.localScale = pSource.transform.localScale;
			foreach (Component pComponent in pSource.components())
			{
				if (pComponent is Transform) continue;
				Component pNew = (Component)Activator.CreateInstance(pComponent.GetType(), true);
				pCopy.addComponent(pNew);
				pMap[pComponent] = pNew;
				pPairs.Add(new KeyValuePair<Component, Component>(pComponent, pNew));
			}
			foreach (Transform pChild in pSource.transform) copyObjects(pChild.gameObject, pCopy.transform, pMap, pPairs);
			return pCopy;
		}

		private static void copyFields(object pSource, object pTarget, Dictionary<Object, Object> pMap)
		{
			for (Type t = pSource.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo pField in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (pField.IsInitOnly || (pField.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					object value;
					if (copyValue(pField.GetValue(pSource), pMap, out value)) pField.SetValue(pTarget, value);
				}
			}
		}

		private static bool copyValue(object value, Dictionary<Object, Object> pMap, out object copy)
		{
			copy = value;
			if (value == null || value is string || value.GetType().IsValueType) return true;
			Object pObject = value as Object;
			if (pObject != null)
			{
				Object pMapped;
				if (pMap.TryGetValue(pObject, out pMapped)) copy = pMapped;
				return true;
			}
			Array pArray = value as Array;
			if (pArray != null)
			{
				Array pNew = (Array)pArray.Clone();
				for (int i = 0; i < pNew.Length; i++)
				{
					object element;
					if (copyValue(pArray.GetValue(i), pMap, out element)) pNew.SetValue(element, i);
				}
				copy = pNew;
				return true;
			}
			Type type = value.GetType();
			if (value is IList && type.IsGenericType)
			{
				IList pNew = (IList)Activator.CreateInstance(type);
				foreach (object o in (IList)value)
				{
					object element;
					copyValue(o, pMap, out element);
					pNew.Add(element);
				}
				copy = pNew;
				return true;
			}
			if (serializable(type))
			{
				copy = newSerializable(type);
				copyFields(value, copy, pMap);
				return true;
			}
			return false;
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float fSeconds_;

		public WaitForSeconds(float seconds) { fSeconds_ = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}

	/// A routine that a MonoBehaviour started. What it yields decides when it goes on: null, a
	/// number or WaitForEndOfFrame the next frame, WaitForSeconds after that much game time, a WWW
	/// when it is done, another Coroutine when that one has ended.
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour pOwner_;
		private readonly IEnumerator pRoutine_;
		private object pWaitingFor_;
		private float fWaitLeft_;
		internal bool bDone_;
		/// The frame it last ran in: a routine started in a frame goes on in the next one.
		internal int iSteppedFrame_ = -1;

		internal Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine)
		{
			pOwner_ = pOwner;
			pRoutine_ = pRoutine;
		}

		internal bool waitsForEndOfFrame() { return pWaitingFor_ is WaitForEndOfFrame; }

		/// Resumes the routine if what it waits for is over; false once it has ended.
		internal bool step(float fDeltaTime)
		{
			if (bDone_) return false;
			iSteppedFrame_ = Engine.iFrame_;
			if (pWaitingFor_ is WaitForSeconds)
			{
				fWaitLeft_ -= fDeltaTime;
				if (fWaitLeft_ > 0f) return true;
			}
			else if (pWaitingFor_ is WWW && !((WWW)pWaitingFor_).isDone) return true;
			else if (pWaitingFor_ is Coroutine && !((Coroutine)pWaitingFor_).bDone_) return true;

			bool bMore;
			try
			{
				bMore = pRoutine_ != null && pRoutine_.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				bMore = false;
			}
			if (!bMore)
			{
				bDone_ = true;
				return false;
			}
			pWaitingFor_ = pRoutine_.Current;
			if (pWaitingFor_ is WaitForSeconds) fWaitLeft_ = ((WaitForSeconds)pWaitingFor_).fSeconds_;
			return true;
		}
	}
}
