// Stand-in for the Android toast plugin (ToastPlugin.ToastHelper): a toast is one line on standard output.
using System;

namespace ToastPlugin
{
	public static class ToastHelper
	{
		// prints "Toast: <text>"; bLong (long or short toast) changes nothing here
		public static void ShowToast(string sText, bool bLong)
		{
			Console.Out.WriteLine("Toast: " + sText);
			Console.Out.Flush();
		}
	}
}
