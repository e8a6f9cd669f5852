using UnityEngine;

public class ToastExample : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	/// <summary>
	/// Shows a fixed test message through the toast plugin.
	/// </summary>
	public void Toast() {
		ToastPlugin.ToastHelper.ShowToast ("This is a Toast", false);
	}
}
