using UnityEngine;
using UnityEngine.UI;

public class gui_text_mirror : MonoBehaviour
{
	public Text txtSource;
	public Text txtTarget;
	string sPrev = "";
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Copies only on change, so target edits last until the source changes.
		if (sPrev != txtSource.text)
		{
			txtTarget.text = txtSource.text;
			sPrev = txtSource.text;
		}
	}
}
