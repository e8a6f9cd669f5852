using UnityEngine;
using UnityEngine.UI;

// UI click action
// activate exercise breaking type and scale radio button accordingly
public class tglActivate : MonoBehaviour {

	public UnityEngine.UI.Toggle tglToggle;

	public void SetSelected()
	{
		// Setting isOn raises onValueChanged just as a click would.
		tglToggle.isOn = true;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
