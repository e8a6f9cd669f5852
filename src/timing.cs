using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;

// reminder timer task - notification on reminder and pop-up dialog to start exercise
// app "quit" action catching here to enable minimized background execution
public class timing : MonoBehaviour {

	public dbUser db;
	public notifications Notifications;
	public dialog myDialog;

	private static bool bWantsToQuit = false;
	private static bool bProgramsWantsToQuit = false;

    [DllImport("plugintest")]
	private static extern int Minimize ();

	/// <summary>
	/// Returning false cancels the quit. The request is recorded for Update, which opens the
	/// dialog. A later quit succeeds only while bProgramsWantsToQuit is set.
	/// </summary>
	static bool WantsToQuit()
	{
		bWantsToQuit = true;
		return bProgramsWantsToQuit;
	}


	/// <summary>
	/// Registered once at load, before any instance exists, which is why the flags are static.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void RunOnStart()
	{
		Application.wantsToQuit += WantsToQuit;
	}


	public void SkipNow()
	{
		print (Minimize());
	}

    public void Delay()
    {
        int iDelay = globals.iNotificationDelay;
        Notifications.SetNotificationMin(iDelay);
        print(Minimize());
    }

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (true == bWantsToQuit)
		{ 
			if ( false == myDialog.Status())
            {
                myDialog.Show();
				bProgramsWantsToQuit = true;
			}
		}
		// Cleared whenever the dialog is not showing, so after it closes the next quit asks again.
		if (false == myDialog.Status())
			bProgramsWantsToQuit = false;
		bWantsToQuit = false;
	}
}
