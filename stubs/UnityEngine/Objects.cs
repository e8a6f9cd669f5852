// Stand-in for the Unity engine's object model: objects, components, transforms and behaviours.
// Written from the callers in src/, example/ and tests/, not from Unity; the frame rules live in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string sName = "";

		public virtual string name
		{
			get { return sName; }
			set { sName = value; }
		}

		public static implicit operator bool(Object o)
		{
			// In this stub only a null reference gives false; Unity also gives false for an object
			// that has been destroyed.
			return null != (object)o;
		}

		internal Object CloneShallow()
		{
			return (Object)MemberwiseClone();
		}

		// copies the prefab's objects and components under parent
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject goOriginal = original as GameObject;
			if (null == goOriginal)
			{
				goOriginal = ((Component)(Object)original).gameObject;
			}
			GameObject goCopy = goOriginal.CloneTree(parent, goOriginal.name + "(Clone)");
			if (original is GameObject)
			{
				return goCopy as T;
			}
			return goCopy.GetComponent(original.GetType()) as T;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> lComponents = new List<Component>();
		bool bActiveSelf = true;
		public RectTransform transform { get; private set; }

		public GameObject(string sName)
		{
			name = sName;
			transform = new RectTransform();
			transform.gameObject = this;
			lComponents.Add(transform);
			Engine.lObjects.Add(this);
		}

		public bool activeSelf
		{
			get { return bActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get { return bActiveSelf && (null == transform.parent || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool bValue)
		{
			if (bValue == bActiveSelf)
			{
				return;
			}
			bool bWasActive = activeInHierarchy;
			List<Behaviour> lWasActive = Engine.ActiveUnder(this);
			bActiveSelf = bValue;
			if (bWasActive && !bValue)
			{
				Engine.Disabled(lWasActive);
			}
			if (!bWasActive && activeInHierarchy)
			{
				Engine.Enabled(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			lComponents.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in lComponents)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return lComponents.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
		}

		// the first active object of that name
		public static GameObject Find(string sName)
		{
			foreach (GameObject go in Engine.lObjects)
			{
				if (sName == go.name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		internal GameObject CloneTree(Transform parent, string sCopyName)
		{
			GameObject goCopy = new GameObject(sCopyName);
			goCopy.bActiveSelf = bActiveSelf;
			goCopy.transform.parent = parent;
			foreach (Component c in lComponents)
			{
				if (c is Transform)
				{
					continue;
				}
				// Components are MemberwiseClone copies, so a field that pointed at another object
				// in the prefab still points into the original. Unity's Instantiate remaps such
				// references to the copies.
				Component cCopy = (Component)c.CloneShallow();
				cCopy.gameObject = goCopy;
				goCopy.lComponents.Add(cCopy);
				Engine.Added(cCopy);
			}
			foreach (Transform child in transform.lChildren.ToArray())
			{
				child.gameObject.CloneTree(goCopy.transform, child.gameObject.name);
			}
			return goCopy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		Transform tParent;
		internal readonly List<Transform> lChildren = new List<Transform>();
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		public Vector3 localPosition;

		public Transform parent
		{
			get { return tParent; }
			set
			{
				if (null != tParent)
				{
					tParent.lChildren.Remove(this);
				}
				tParent = value;
				if (null != tParent)
				{
					tParent.lChildren.Add(this);
				}
			}
		}

		public Vector3 position
		{
			// Adds local positions up the parent chain and ignores rotation and scale, which
			// Unity's position applies.
			get { return null == tParent ? localPosition : tParent.position + localPosition; }
			set { localPosition = null == tParent ? value : value - tParent.position; }
		}

		public int childCount
		{
			get { return lChildren.Count; }
		}

		public Transform GetChild(int iIndex)
		{
			return lChildren[iIndex];
		}

		/// <summary>
		/// Matches only direct children by exact name; Unity's Transform.Find also accepts a path
		/// separated by '/'.
		/// </summary>
		public Transform Find(string sName)
		{
			foreach (Transform child in lChildren)
			{
				if (sName == child.gameObject.name)
				{
					return child;
				}
			}
			return null;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;
		public Vector2 offsetMax;
		public Vector2 anchorMin;
		public Vector2 anchorMax = new Vector2(1f, 1f);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool bAwoken;
		internal bool bStarted;

		public bool isActiveAndEnabled
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine);
			Engine.lCoroutines.Add(co);
			co.Step();
			return co;
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
	}
}
