/*
 * Records the small-screen flag and a sleep timeout at start, and sets program state 4 whenever
 * focus returns while licensed.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppStatus : MonoBehaviour {

      	void Start () {
              	globals.bGuiSmallScreen = globals.isSmallScreen();
      	Screen.sleepTimeout = 600;
      	}

      	void OnApplicationFocus(bool hasFocus) {
      		if(hasFocus && globals.bLicOk){
      			globals.iProgramState = 4;
      		}
      	}

      	void OnApplicationPause(bool pauseStatus) {
      	}
}
