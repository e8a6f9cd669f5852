using UnityEngine;
using UnityEngine.UI;

public class gui_toggle_mirror : MonoBehaviour
{
	public Toggle tglSource;
	public Toggle tglTarget;
	/// <summary>
	/// Starts false, so a source that is already off is never copied.
	/// </summary>
	bool bPrev;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (tglSource.isOn != bPrev)
		{
			bPrev = tglSource.isOn;
			tglTarget.isOn = tglSource.isOn;
		}
	}
}
