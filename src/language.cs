/*
 * Each frame shows the welcome object only while the custom welcome flag is set.
 */
using UnityEngine;

public class language : MonoBehaviour
{
	public GameObject goWelcome;
	public UnityEngine.UI.Text txtWelcome;
	void Start()
	{
		
	}

	void Update()
	{
		if (globals.bCustomWelcome)
		{
			goWelcome.SetActive(true);
		}
		else
		{
			goWelcome.SetActive(false);
		}
	}
}
