using UnityEngine;
using System.Runtime.InteropServices;

// micro-notification message on windows notification area or OS X touch bar strip
public class toast : MonoBehaviour {

    private  float alerttime;


    [DllImport("plugintest")]
    private static extern int NotifyFi();

    [DllImport("plugintest")]
    private static extern int NotifySe();

    [DllImport("plugintest")]
    private static extern int NotifyEn();

    private void Notify()
    {
        // 1 is Fi, 2 is En, 3 is Se. Any other value shows nothing, but Update still counts the
        // notification.
        switch (globals.iSettingsLanguage)
        {
            case 1:
                NotifyFi();
                return;
            case 2:
                NotifyEn();
                return;
            case 3:
                NotifySe();
                return;
        }
    }


    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (0 == globals.iNotifyCount)
            return;
        // alerttime starts at 0, so the first notification fires at once. After that at most one
        // fires every 10 seconds until iNotifyCount reaches 0.
        if (Time.time > alerttime )
        {
            Notify();
            alerttime = Time.time + 10.0f;
            globals.iNotifyCount--;
        }
    }
}
