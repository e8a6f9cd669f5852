// Does the engine's part: builds the scene, runs frames and answers the typed commands:
// wait S | call TYPE METHOD [ARGS] | set PATH VALUE | get PATH | click right | focus on|off | quit | show
// PATH is component/field (e.g. register/inputEmail) or an object name.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Mivilor
{
	/// <summary>
	/// Turns one typed command line into engine actions and returns the answer as text. The
	/// constructor clears the engine, builds the scene, and only then calls Engine.Begin, so the
	/// scene's behaviours get Awake once the engine runs. Most commands that change state run at
	/// least one Engine.Frame before answering, so scripts react first; set does not. First and
	/// Find locate targets. Set and Value share one control order: InputField, Toggle, Slider,
	/// Text. Any exception becomes an "error: " answer instead of ending the command loop.
	/// </summary>
	public class Host
	{
		public readonly Scene scene;

		public Host()
		{
			Engine.Reset();
			scene = new Scene(typeof(MenuHandler).Assembly);
			Engine.Begin(typeof(MenuHandler).Assembly);
		}

		public string Run(string sLine)
		{
			// At most four words are split off, so the fourth keeps the rest of the line with its
			// spaces and call gets all its arguments as one string. A missing word makes the
			// indexing below throw, which the catch reports as an error.
			string[] sWords = sLine.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
			if (0 == sWords.Length)
			{
				return "";
			}
			try
			{
				switch (sWords[0])
				{
					case "wait":
						Engine.Run(float.Parse(sWords[1], CultureInfo.InvariantCulture));
						return "waited " + sWords[1] + " s" + (Engine.bQuit ? ", the program has quit" : "");
					case "call":
						return Call(sWords[1], sWords[2], sWords.Length > 3 ? sWords[3] : "");
					case "set":
						string[] sParts = sLine.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
						return Set(sParts[1], sParts.Length > 2 ? sParts[2] : "");
					case "get":
						GameObject goFound = Find(sWords[1]);
						Selectable sel = goFound.GetComponent<Selectable>();
						return sWords[1] + ": " + Value(goFound) + (goFound.activeInHierarchy ? " (active)" : " (hidden)") + (null != sel && !sel.interactable ? " (not clickable)" : "");
					case "click":
						// Engine.Frame ends with Input.Reset, so the right-button press is seen by
						// that one frame's Update only.
						Input.SetMouseButtonDown(1);
						Engine.Frame();
						return "clicked right";
					case "focus":
						Engine.Focus("on" == sWords[1]);
						Engine.Frame();
						return "focus " + sWords[1];
					case "quit":
						Application.Quit();
						Engine.Frame();
						return Engine.bQuit ? "quit" : "quit asked, the program goes on";
					case "show":
						return Show();
				}
				return "unknown command: " + sWords[0];
			}
			catch (Exception e)
			{
				// Reflection wraps a called method's exception in TargetInvocationException;
				// unwrapping it gives the script's own message.
				return "error: " + (e is TargetInvocationException ? e.InnerException : e).Message;
			}
		}

		static Component First(string sType)
		{
			foreach (GameObject go in Engine.Objects)
			{
				foreach (Component c in go.GetComponents<Component>())
				{
					if (sType == c.GetType().Name)
					{
						return c;
					}
				}
			}
			throw new ArgumentException("no component " + sType);
		}

		string Call(string sType, string sMethod, string sArgs)
		{
			Component c = First(sType);
			string[] sArgList = "" == sArgs ? new string[0] : sArgs.Split(' ');
			foreach (MethodInfo mi in c.GetType().GetMethods())
			{
				ParameterInfo[] pis = mi.GetParameters();
				// Takes the first public method of that name that accepts the number of arguments
				// given: no more arguments than parameters, and the first parameter left out must
				// be optional. For Foo(int a, int b = 2), call T Foo 5 matches and b gets 2.
				if (sMethod != mi.Name || sArgList.Length > pis.Length || (sArgList.Length < pis.Length && !pis[sArgList.Length].IsOptional))
				{
					continue;
				}
				object[] args = new object[pis.Length];
				for (int i = 0; i < pis.Length; i++)
				{
					args[i] = i < sArgList.Length ? Convert.ChangeType(sArgList[i], pis[i].ParameterType, CultureInfo.InvariantCulture) : pis[i].DefaultValue;
				}
				object result = mi.Invoke(c, args);
				// An IEnumerator result is run as a coroutine on that component, and the answer
				// shows started.
				if (result is IEnumerator)
				{
					((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
					result = "started";
				}
				Engine.Frame();
				// Void methods get no arrow: call vplayer SetPlayerState 1 answers
				// vplayer.SetPlayerState(1).
				return sType + "." + sMethod + "(" + string.Join(", ", sArgList) + ")" + (typeof(void) == mi.ReturnType ? "" : " -> " + result);
			}
			throw new ArgumentException("no method " + sType + "." + sMethod + " taking " + sArgList.Length + " arguments");
		}

		// component/field, or an object name
		GameObject Find(string sPath)
		{
			// Exactly one slash means component/field; a path with none or several slashes is
			// looked up as an object name.
			string[] sParts = sPath.Split('/');
			if (2 == sParts.Length)
			{
				Component c = First(sParts[0]);
				object o = c.GetType().GetField(sParts[1]).GetValue(c);
				return o is GameObject ? (GameObject)o : ((Component)o).gameObject;
			}
			GameObject goFound = null;
			foreach (GameObject go in Engine.Objects)
			{
				// Keeps the last active object with that name, or the first match when none is
				// active: for X (hidden), X (active), the second is returned.
				if (sPath == go.name && (null == goFound || go.activeInHierarchy))
				{
					goFound = go;
				}
			}
			if (null == goFound)
			{
				throw new ArgumentException("no object " + sPath);
			}
			return goFound;
		}

		string Set(string sPath, string sValue)
		{
			GameObject go = Find(sPath);
			if (null != go.GetComponent<InputField>())
			{
				go.GetComponent<InputField>().text = sValue;
			}
			else if (null != go.GetComponent<Toggle>())
			{
				go.GetComponent<Toggle>().isOn = "on" == sValue || "true" == sValue;
			}
			else if (null != go.GetComponent<Slider>())
			{
				go.GetComponent<Slider>().value = float.Parse(sValue, CultureInfo.InvariantCulture);
			}
			else
			{
				go.GetComponent<Text>().text = sValue;
			}
			// as a control's change calls its handler first: the next command runs the frame
			return "set " + sPath + " = " + Value(go);
		}

		static string Value(GameObject go)
		{
			// Set writes in the same order, so get reads back what set wrote; an object with none
			// of these controls gives an empty string.
			if (null != go.GetComponent<InputField>())
			{
				return "\"" + go.GetComponent<InputField>().text + "\"";
			}
			if (null != go.GetComponent<Toggle>())
			{
				return go.GetComponent<Toggle>().isOn ? "on" : "off";
			}
			if (null != go.GetComponent<Slider>())
			{
				return go.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture);
			}
			if (null != go.GetComponent<Text>())
			{
				return "\"" + go.GetComponent<Text>().text + "\"";
			}
			return "";
		}

		// the active layers, each active object under them with its text or toggle state
		string Show()
		{
			StringBuilder sb = new StringBuilder();
			// Only active layers are listed. The trailing newline is trimmed, so with no active
			// layer the answer is empty.
			foreach (GameObject goLayer in scene.dLayers.Values)
			{
				if (goLayer.activeInHierarchy)
				{
					sb.Append("[" + goLayer.name + "]\n");
					ShowUnder(goLayer.transform, sb);
				}
			}
			return sb.ToString().TrimEnd('\n');
		}

		static void ShowUnder(Transform t, StringBuilder sb)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				GameObject go = t.GetChild(i).gameObject;
				if (!go.activeSelf)
				{
					continue;
				}
				string sValue = Value(go);
				// && binds before ||: a child is listed when its value is neither empty nor an
				// empty quoted text, and an input field is listed even when empty.
				if ("" != sValue && "\"\"" != sValue || null != go.GetComponent<InputField>())
				{
					sb.Append("  " + go.name + ": " + sValue + "\n");
				}
				if (null == go.GetComponent<InputField>())
				{
					ShowUnder(go.transform, sb);
				}
			}
		}
	}
}
