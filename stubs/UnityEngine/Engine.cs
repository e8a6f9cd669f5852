// Stand-in for the Unity engine's player loop. The host (example/, tests/) builds the scene, calls Begin,
// then runs one frame at a time with Frame or Run. Unity's rules, as the scripts rely on them:
// Awake when an object is first active, Start once before its first Update, Update each frame on active
// objects only, OnDisable when deactivated, application messages sent to all; coroutines resume after
// Update and stop when their object is deactivated. Time.time is game time: 25 frames a second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		public const int FRAMES_PER_SECOND = 25;

		internal static List<GameObject> lObjects = new List<GameObject>();
		internal static List<Behaviour> lBehaviours = new List<Behaviour>();
		internal static List<Coroutine> lCoroutines = new List<Coroutine>();
		internal static long lFrame;
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> dMethods = new Dictionary<Tuple<Type, string>, MethodInfo>();
		static bool bRunning;

		public static bool bQuit { get; internal set; }

		public static IEnumerable<GameObject> Objects
		{
			get { return lObjects.ToArray(); }
		}

		// a new start: no objects, time zero, settings read again from persistentDataPath
		public static void Reset()
		{
			lObjects.Clear();
			lBehaviours.Clear();
			lCoroutines.Clear();
			lFrame = 0;
			bRunning = false;
			bQuit = false;
			Application.Reset();
			PlayerPrefs.Reset();
			Input.Reset();
			GUIUtility.systemCopyBuffer = "";
		}

		// runs the [RuntimeInitializeOnLoadMethod] methods of the scripts, then the objects come alive
		public static void Begin(Assembly asmScripts)
		{
			foreach (Type type in asmScripts.GetTypes())
			{
				foreach (MethodInfo mi in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (null != mi.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>())
					{
						mi.Invoke(null, null);
					}
				}
			}
			bRunning = true;
			foreach (Behaviour b in lBehaviours.ToArray())
			{
				Awake(b);
			}
		}

		public static void Frame()
		{
			lFrame++;
			foreach (Behaviour b in lBehaviours.ToArray())
			{
				Awake(b);
			}
			foreach (Behaviour b in lBehaviours.ToArray())
			{
				if (!b.bStarted && b.isActiveAndEnabled)
				{
					b.bStarted = true;
					Call(b, "Start");
				}
			}
			foreach (Behaviour b in lBehaviours.ToArray())
			{
				if (b.bStarted && b.isActiveAndEnabled && !bQuit)
				{
					Call(b, "Update");
				}
			}
			WaitForPendingRequests();
			foreach (Coroutine co in lCoroutines.ToArray())
			{
				if (co.Ready())
				{
					co.Step();
				}
			}
			lCoroutines.RemoveAll(co => co.bDone);
			Input.Reset();
		}

		// runs the frames of fSeconds of game time, until the program quits
		public static void Run(float fSeconds)
		{
			long lFrames = (long)Math.Round(fSeconds * FRAMES_PER_SECOND);
			for (long i = 0; i < lFrames && !bQuit; i++)
			{
				Frame();
			}
		}

		public static void Focus(bool bFocus)
		{
			SendToAll("OnApplicationFocus", bFocus);
		}

		public static void Pause(bool bPause)
		{
			SendToAll("OnApplicationPause", bPause);
		}

		internal static void SendToAll(string sMethod, params object[] args)
		{
			foreach (Behaviour b in lBehaviours.ToArray())
			{
				Call(b, sMethod, args);
			}
		}

		// while a coroutine waits for a request, a frame lasts as long as a real one (1/25 s) at most
		static void WaitForPendingRequests()
		{
			DateTime dtEnd = DateTime.UtcNow.AddMilliseconds(1000 / FRAMES_PER_SECOND);
			while (DateTime.UtcNow < dtEnd)
			{
				bool bPending = false;
				foreach (Coroutine co in lCoroutines)
				{
					AsyncOperation op = co.oWait as AsyncOperation;
					if (null != op && !op.isDone && !co.bDone)
					{
						bPending = true;
					}
				}
				if (!bPending)
				{
					return;
				}
				Thread.Sleep(2);
			}
		}

		static void Awake(Behaviour b)
		{
			if (bRunning && !b.bAwoken && b.gameObject.activeInHierarchy)
			{
				b.bAwoken = true;
				// Only Awake is sent here. This stub never calls OnEnable, unlike Unity, which
				// sends it after Awake and on each reactivation of an enabled component.
				Call(b, "Awake");
			}
		}

		internal static void Added(Component c)
		{
			Behaviour b = c as Behaviour;
			if (null == b)
			{
				return;
			}
			b.bAwoken = false;
			b.bStarted = false;
			lBehaviours.Add(b);
			Awake(b);
		}

		internal static void Enabled(GameObject go)
		{
			foreach (Behaviour b in lBehaviours.ToArray())
			{
				if (b.gameObject.activeInHierarchy && IsUnder(b.gameObject, go))
				{
					Awake(b);
				}
			}
		}

		internal static List<Behaviour> ActiveUnder(GameObject go)
		{
			return lBehaviours.FindAll(b => b.gameObject.activeInHierarchy && IsUnder(b.gameObject, go));
		}

		internal static void Disabled(List<Behaviour> lWasActive)
		{
			foreach (Behaviour b in lWasActive)
			{
				foreach (Coroutine co in lCoroutines)
				{
					if (co.owner == b)
					{
						co.bDone = true;
					}
				}
				// OnDisable goes to every awoken behaviour, even one whose component is disabled,
				// unlike Unity, which sends it only to enabled ones.
				if (b.bAwoken)
				{
					Call(b, "OnDisable");
				}
			}
		}

		static bool IsUnder(GameObject go, GameObject goTop)
		{
			for (Transform t = go.transform; null != t; t = t.parent)
			{
				if (t.gameObject == goTop)
				{
					return true;
				}
			}
			return false;
		}

		static void Call(Behaviour b, string sMethod, params object[] args)
		{
			MethodInfo mi;
			Tuple<Type, string> key = Tuple.Create(b.GetType(), sMethod);
			if (!dMethods.TryGetValue(key, out mi))
			{
				mi = dMethods[key] = b.GetType().GetMethod(sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			if (null == mi || mi.GetParameters().Length != args.Length)
			{
				return;
			}
			try
			{
				mi.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				// as in Unity, an exception ends that call only
				Debug.LogError(b.GetType().Name + "." + sMethod + ": " + e.InnerException);
			}
		}
	}

	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float fSeconds;

		public WaitForSeconds(float seconds)
		{
			fSeconds = seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal bool bDone;
		internal object oWait;
		readonly Stack<IEnumerator> stRoutines = new Stack<IEnumerator>();
		float fResumeAt;
		long lYieldFrame;

		internal Coroutine(MonoBehaviour mbOwner, IEnumerator routine)
		{
			owner = mbOwner;
			stRoutines.Push(routine);
		}

		internal bool Ready()
		{
			if (bDone || Engine.lFrame <= lYieldFrame)
			{
				return false;
			}
			if (oWait is WaitForSeconds)
			{
				return Time.time >= fResumeAt;
			}
			if (oWait is AsyncOperation)
			{
				return ((AsyncOperation)oWait).isDone;
			}
			if (oWait is Coroutine)
			{
				return ((Coroutine)oWait).bDone;
			}
			return true;
		}

		// runs the routine to its next yield
		internal void Step()
		{
			while (!bDone)
			{
				IEnumerator routine = stRoutines.Peek();
				bool bMore;
				try
				{
					bMore = routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogError("Coroutine of " + owner.GetType().Name + ": " + e);
					bDone = true;
					return;
				}
				if (!bMore)
				{
					stRoutines.Pop();
					bDone = 0 == stRoutines.Count;
					continue;
				}
				oWait = routine.Current;
				if (oWait is IEnumerator)
				{
					stRoutines.Push((IEnumerator)oWait);
					continue;
				}
				if (oWait is WaitForSeconds)
				{
					fResumeAt = Time.time + ((WaitForSeconds)oWait).fSeconds;
				}
				lYieldFrame = Engine.lFrame;
				return;
			}
		}
	}
}
