using UnityEngine;
using System;
using System.Reflection;

public class ClipboardHelper {

	#if UNITY_5_3_OR_NEWER
	static PropertyInfo m_systemCopyBufferProperty = null;
	static PropertyInfo GetSystemCopyBufferProperty()
	{
		if (m_systemCopyBufferProperty == null)
		{
			m_systemCopyBufferProperty = typeof(GUIUtility).GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

			if (m_systemCopyBufferProperty == null)
				throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
		}

		return m_systemCopyBufferProperty;
	}

	public static string clipBoard
	{
		get
		{
			return (string)GetSystemCopyBufferProperty().GetValue(null, null);
		}
		set
		{
			GetSystemCopyBufferProperty().SetValue(null, value, null);
		}
	}
	#endif
}
