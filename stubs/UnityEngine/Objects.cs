// Stand-in of the Unity engine (UnityEngine): objects, components, the transform tree and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException(string pMessage) : base(pMessage) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal Type mType;
		public RequireComponent(Type pType) { mType = pType; }
	}

	public class Object
	{
		internal bool mDestroyed;
		string mName = string.Empty;

		public virtual string name { get { return mName; } set { mName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool lANull = (object)a == null || a.mDestroyed;
			bool lBNull = (object)b == null || b.mDestroyed;
			if (lANull || lBNull) { return lANull && lBNull; }
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		/// Unity destroys at the end of the frame.
		public static void Destroy(Object pObject)
		{
			if (pObject != null) { Player.mDestroyQueue.Add(pObject); }
		}

		public static void DestroyImmediate(Object pObject)
		{
			if (pObject != null) { pObject.OnDestroyNow(); }
		}

		internal virtual void OnDestroyNow() { mDestroyed = true; }

		public static Object FindObjectOfType(Type pType)
		{
			// Only the objects in the scene list are checked, and only through their own
			// components, so a component on a child of an instantiated copy is not found here.
			// Unity searches every active loaded object.
			foreach (GameObject lObject in Player.mScene.ToArray())
			{
				if (!lObject.activeInHierarchy) { continue; }
				Component lComponent = lObject.GetComponent(pType);
				if (lComponent != null) { return lComponent; }
			}
			return null;
		}

		public static Object Instantiate(Object pOriginal, Vector3 pPosition, Quaternion pRotation)
		{
			Object lCopy = Instantiate(pOriginal);
			Component lComponent = lCopy as Component;
			GameObject lObject = lComponent != null ? lComponent.gameObject : lCopy as GameObject;
			if (lObject != null)
			{
				lObject.transform.position = pPosition;
				lObject.transform.rotation = pRotation;
			}
			return lCopy;
		}

		/// Copies a game object's hierarchy with its components, pointing references inside the
		/// hierarchy at the copies, as Unity does; other objects are copied member by member.
		public static Object Instantiate(Object pOriginal)
		{
			Component lComponent = pOriginal as Component;
			GameObject lRoot = lComponent != null ? lComponent.gameObject : pOriginal as GameObject;
			if (lRoot == null)
			{
				Object lClone = (Object)pOriginal.MemberwiseClone();
				lClone.OnCloned();
				return lClone;
			}
			Dictionary<Object, Object> lMap = new Dictionary<Object, Object>();
			GameObject lCopy = lRoot.CloneTree(null, lMap);
			lCopy.name = lRoot.name + "(Clone)";
			foreach (Object lNew in lMap.Values) { RemapReferences(lNew, lMap); }
			Player.mScene.Add(lCopy);
			foreach (Object lNew in new List<Object>(lMap.Values))
			{
				MonoBehaviour lBehaviour = lNew as MonoBehaviour;
				// Only Awake is sent here. Unity also calls OnEnable on each enabled script of the
				// copy after its Awake, and this stub never does.
				if (lBehaviour != null && lBehaviour.gameObject.activeInHierarchy) { lBehaviour.SendMessageNow("Awake"); }
			}
			return lComponent != null ? lMap[lComponent] : lCopy;
		}

		internal virtual void OnCloned() { }

		static void RemapReferences(Object pObject, Dictionary<Object, Object> pMap)
		{
			if (pObject is GameObject || pObject is Transform) { return; }
			for (Type lType = pObject.GetType(); lType != null && lType != typeof(Object); lType = lType.BaseType)
			{
				foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!typeof(Object).IsAssignableFrom(lField.FieldType)) { continue; }
					Object lValue = lField.GetValue(pObject) as Object;
					Object lNew;
					if ((object)lValue != null && pMap.TryGetValue(lValue, out lNew)) { lField.SetValue(pObject, lNew); }
				}
			}
		}

		internal static Object CloneMembers(Object pObject) { return (Object)pObject.MemberwiseClone(); }
	}

	public class Component : Object
	{
		GameObject mGameObject;

		internal void Attach(GameObject pObject) { mGameObject = pObject; }

		public override string name { get { return mGameObject != null ? mGameObject.name : base.name; } set { if (mGameObject != null) { mGameObject.name = value; } } }
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public Animation animation { get { return mGameObject.GetComponent<Animation>(); } }
		public Component GetComponent(Type pType) { return mGameObject.GetComponent(pType); }
		public Component GetComponent(string pTypeStr) { return mGameObject.GetComponent(pTypeStr); }
		public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return mGameObject.GetComponentsInChildren<T>(); }

		internal override void OnDestroyNow()
		{
			base.OnDestroyNow();
			if (mGameObject != null) { mGameObject.mComponents.Remove(this); }
		}
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;
		/// <summary>
		/// Setting enabled only stores the flag. Unity also calls OnEnable or OnDisable on the
		/// script when the value changes.
		/// </summary>
		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mStarted;
		static readonly Dictionary<string, MethodInfo> mMethods = new Dictionary<string, MethodInfo>();

		public MonoBehaviour() { }

		public Coroutine StartCoroutine(IEnumerator pRoutine)
		{
			Coroutine lCoroutine = new Coroutine(this, pRoutine);
			lCoroutine.Step();
			if (!lCoroutine.mDone) { Player.mCoroutines.Add(lCoroutine); }
			return lCoroutine;
		}

		internal static MethodInfo FindMessage(Type pType, string pNameStr)
		{
			string lKey = pType.FullName + ":" + pNameStr;
			MethodInfo lMethod;
			lock (mMethods)
			{
				if (!mMethods.TryGetValue(lKey, out lMethod))
				{
					for (Type lType = pType; lType != null && lMethod == null && lType != typeof(MonoBehaviour); lType = lType.BaseType)
					{
						lMethod = lType.GetMethod(pNameStr, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					}
					mMethods[lKey] = lMethod;
				}
			}
			return lMethod;
		}

		/// Calls the named message if the script has it; an IEnumerator result runs as a coroutine.
		internal void SendMessageNow(string pNameStr)
		{
			MethodInfo lMethod = FindMessage(GetType(), pNameStr);
			if (lMethod == null) { return; }
			object lResult;
			try
			{
				lResult = lMethod.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
				return;
			}
			IEnumerator lRoutine = lResult as IEnumerator;
			if (lRoutine != null) { StartCoroutine(lRoutine); }
		}
	}

	/// What StartCoroutine hands back; a coroutine that yields it waits for it to end.
	public sealed class Coroutine
	{
		internal bool mDone;
		readonly MonoBehaviour mOwner;
		readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();

		internal Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine)
		{
			mOwner = pOwner;
			mStack.Push(pRoutine);
		}

		internal bool Waiting
		{
			get
			{
				object lCurrent = mStack.Peek().Current;
				WWW lWWW = lCurrent as WWW;
				if (lWWW != null) { return !lWWW.isDone; }
				Coroutine lOther = lCurrent as Coroutine;
				// A yielded value other than an unfinished WWW or Coroutine waits exactly one
				// frame. So a timed wait such as Unity's WaitForSeconds resumes on the next frame
				// here, while Unity waits the given time.
				return lOther != null && !lOther.mDone;
			}
		}

		internal void Step()
		{
			while (mStack.Count > 0)
			{
				// A coroutine ends early here only when its owner is destroyed. Unity also stops a
				// script's coroutines when its game object is deactivated.
				if (mOwner.mDestroyed) { mDone = true; return; }
				IEnumerator lTop = mStack.Peek();
				if (!lTop.MoveNext()) { mStack.Pop(); continue; }
				IEnumerator lNested = lTop.Current as IEnumerator;
				if (lNested != null) { mStack.Push(lNested); continue; }
				return;
			}
			mDone = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		bool mActive = true;
		readonly Transform mTransform;

		/// Made by the start program and tests; the app finds its objects in the scene.
		public GameObject(string pNameStr) : this(pNameStr, true) { }

		/// Outside the scene: a prefab or an asset bundle's object, copied by Instantiate.
		internal GameObject(string pNameStr, bool pInScene)
		{
			name = pNameStr;
			mTransform = new Transform();
			mTransform.Attach(this);
			mComponents.Add(mTransform);
			if (pInScene) { Player.mScene.Add(this); }
		}

		public Transform transform { get { return mTransform; } }
		public bool activeSelf { get { return mActive; } }
		internal bool activeInHierarchy
		{
			get
			{
				if (!mActive || mDestroyed || !Player.mScene.Contains(Root)) { return false; }
				Transform lParent = mTransform.parent;
				return lParent == null || lParent.gameObject.activeInHierarchy;
			}
		}
		internal GameObject Root { get { Transform t = mTransform; while (t.parent != null) { t = t.parent; } return t.gameObject; } }

		/// <summary>
		/// Only the flag changes here. Unlike Unity, no OnEnable or OnDisable is sent, and a script
		/// added while the object was inactive gets no Awake when the object becomes active.
		/// </summary>
		public void SetActive(bool pOnOff) { mActive = pOnOff; }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Component GetComponent(Type pType)
		{
			foreach (Component lComponent in mComponents)
			{
				if (pType.IsInstanceOfType(lComponent) && !lComponent.mDestroyed) { return lComponent; }
			}
			return null;
		}
		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(string pTypeStr)
		{
			Type lType = FindType(pTypeStr);
			return lType == null ? null : GetComponent(lType);
		}

		public Component GetComponentInChildren(Type pType)
		{
			if (!activeInHierarchy && Player.mScene.Contains(Root)) { return null; }
			Component lComponent = GetComponent(pType);
			if (lComponent != null) { return lComponent; }
			foreach (Transform lChild in mTransform.mChildren)
			{
				lComponent = lChild.gameObject.GetComponentInChildren(pType);
				if (lComponent != null) { return lComponent; }
			}
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return GetComponentInChildren(typeof(T)) as T; }

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> lList = new List<T>();
			CollectComponents(lList);
			return lList.ToArray();
		}

		void CollectComponents<T>(List<T> pList) where T : Component
		{
			if (!mActive) { return; }
			foreach (Component lComponent in mComponents)
			{
				T lItem = lComponent as T;
				if (lItem != null && !lItem.mDestroyed) { pList.Add(lItem); }
			}
			foreach (Transform lChild in mTransform.mChildren) { lChild.gameObject.CollectComponents(pList); }
		}

		public Component AddComponent(Type pType)
		{
			foreach (RequireComponent lRequire in pType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(lRequire.mType) == null) { AddComponent(lRequire.mType); }
			}
			Component lComponent = (Component)Activator.CreateInstance(pType, true);
			lComponent.Attach(this);
			mComponents.Add(lComponent);
			MonoBehaviour lBehaviour = lComponent as MonoBehaviour;
			if (lBehaviour != null && activeInHierarchy) { lBehaviour.SendMessageNow("Awake"); }
			return lComponent;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string pTypeStr)
		{
			Type lType = FindType(pTypeStr);
			if (lType == null)
			{
				Debug.LogError("AddComponent: no script named " + pTypeStr);
				return null;
			}
			return AddComponent(lType);
		}

		internal static Type FindType(string pNameStr)
		{
			foreach (Assembly lAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type lType = lAssembly.GetType(pNameStr) ?? lAssembly.GetType("UnityEngine." + pNameStr);
				if (lType != null && typeof(Component).IsAssignableFrom(lType)) { return lType; }
			}
			return null;
		}

		/// Finds an active object by name, or by a path of names ("a/b": a b whose parent is an a).
		public static GameObject Find(string pNameStr)
		{
			// The leading slash is trimmed, so "/a" also matches an a below a root object. In
			// Unity, a leading slash limits the match to root objects.
			string[] lParts = pNameStr.Trim('/').Split('/');
			string lRestStr = string.Join("/", lParts, 1, lParts.Length - 1);
			foreach (GameObject lObject in Player.mScene.ToArray())
			{
				GameObject lResult = lObject.FindInTree(lParts[0], lRestStr);
				if (lResult != null) { return lResult; }
			}
			return null;
		}

		GameObject FindInTree(string pNameStr, string pRestStr)
		{
			if (!mActive || mDestroyed) { return null; }
			if (name == pNameStr)
			{
				if (pRestStr.Length == 0) { return this; }
				Transform lFound = mTransform.Find(pRestStr);
				if (lFound != null && lFound.gameObject.activeInHierarchy) { return lFound.gameObject; }
			}
			foreach (Transform lChild in mTransform.mChildren)
			{
				GameObject lFound = lChild.gameObject.FindInTree(pNameStr, pRestStr);
				if (lFound != null) { return lFound; }
			}
			return null;
		}

		internal GameObject CloneTree(Transform pParent, Dictionary<Object, Object> pMap)
		{
			GameObject lCopy = (GameObject)CloneMembers(this);
			typeof(GameObject).GetField("mComponents", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(lCopy, new List<Component>());
			Transform lTransform = new Transform();
			typeof(GameObject).GetField("mTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(lCopy, lTransform);
			lTransform.Attach(lCopy);
			lCopy.mComponents.Add(lTransform);
			lTransform.CopyLocal(mTransform);
			lTransform.SetParentRaw(pParent);
			pMap[this] = lCopy;
			pMap[mTransform] = lTransform;
			foreach (Component lComponent in mComponents)
			{
				if (lComponent is Transform) { continue; }
				// The copy takes every field of the original, serialized or not, and only fields
				// typed as a single Object are pointed at the copies. Unity copies only serialized
				// fields, and it also remaps references held in serialized arrays and lists.
				Component lClone = (Component)CloneMembers(lComponent);
				lClone.Attach(lCopy);
				lClone.OnCloned();
				MonoBehaviour lBehaviour = lClone as MonoBehaviour;
				if (lBehaviour != null) { lBehaviour.mStarted = false; }
				lCopy.mComponents.Add(lClone);
				pMap[lComponent] = lClone;
			}
			foreach (Transform lChild in mTransform.mChildren.ToArray()) { lChild.gameObject.CloneTree(lTransform, pMap); }
			return lCopy;
		}

		internal override void OnDestroyNow()
		{
			foreach (Transform lChild in mTransform.mChildren.ToArray()) { lChild.gameObject.OnDestroyNow(); }
			// Components here are only marked destroyed and removed. Unity also sends OnDisable
			// and OnDestroy to the scripts, and this stub never does.
			foreach (Component lComponent in mComponents.ToArray()) { lComponent.OnDestroyNow(); }
			mTransform.SetParentRaw(null);
			Player.mScene.Remove(this);
			mDestroyed = true;
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> mChildren = new List<Transform>();
		Transform mParent;
		Vector3 mLocalPosition = Vector3.zero;
		Quaternion mLocalRotation = Quaternion.identity;
		Vector3 mLocalScale = Vector3.one;

		internal Transform() { }

		internal void CopyLocal(Transform pOther)
		{
			mLocalPosition = pOther.mLocalPosition;
			mLocalRotation = pOther.mLocalRotation;
			mLocalScale = pOther.mLocalScale;
		}

		internal void SetParentRaw(Transform pParent)
		{
			if (mParent != null) { mParent.mChildren.Remove(this); }
			mParent = pParent;
			if (mParent != null) { mParent.mChildren.Add(this); }
		}

		/// Keeps the world position, rotation and scale, as Unity's parent setter does.
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 lPosition = position;
				Quaternion lRotation = rotation;
				SetParentRaw(value);
				position = lPosition;
				rotation = lRotation;
				if (value != null)
				{
					Vector3 s = value.lossyScale;
					mLocalScale = new Vector3(mLocalScale.x / (s.x == 0 ? 1 : s.x), mLocalScale.y / (s.y == 0 ? 1 : s.y), mLocalScale.z / (s.z == 0 ? 1 : s.z));
				}
			}
		}

		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = mParent == null ? Vector3.one : mParent.lossyScale;
				return new Vector3(s.x * mLocalScale.x, s.y * mLocalScale.y, s.z * mLocalScale.z);
			}
		}

		internal Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 lLocal = Matrix4x4.TRS(mLocalPosition, mLocalRotation, mLocalScale);
				return mParent == null ? lLocal : Matrix4x4.Mul(mParent.localToWorldMatrix, lLocal);
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.Inverse(); } }

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		internal Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value.x, value.y, value.z); } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.localToWorldMatrix.MultiplyPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.worldToLocalMatrix.MultiplyPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value, Vector3.up); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformDirection(Vector3 pDirection) { return rotation * pDirection; }

		/// Rotates by euler angles in local space.
		public void Rotate(float pX, float pY, float pZ) { mLocalRotation = mLocalRotation * Quaternion.Euler(pX, pY, pZ); }

		public void RotateAround(Vector3 pPoint, Vector3 pAxis, float pAngle)
		{
			Quaternion q = Quaternion.AngleAxis(pAngle, pAxis);
			position = pPoint + q * (position - pPoint);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 pTarget, Vector3 pUp)
		{
			Vector3 lDirection = pTarget - position;
			if (lDirection.sqrMagnitude > 1E-10f) { rotation = Quaternion.LookRotation(lDirection, pUp); }
		}

		/// Finds a child by name, or by a path of child names ("a/b").
		public Transform Find(string pNameStr)
		{
			Transform lCurrent = this;
			foreach (string lPart in pNameStr.Split('/'))
			{
				Transform lNext = null;
				foreach (Transform lChild in lCurrent.mChildren)
				{
					if (lChild.gameObject.name == lPart) { lNext = lChild; break; }
				}
				if (lNext == null) { return null; }
				lCurrent = lNext;
			}
			return lCurrent;
		}
	}
}
