/*
 * Refreshes the shared small-screen flag in globals at start, then calls shrinkMiddleArea; exArea
 * and exGroups are assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleSQL;

public class areaScaler : MonoBehaviour {

	public RectTransform 		exArea;
	public GameObject			exGroups;

      	void Start () {
              	globals.bGuiSmallScreen = globals.isSmallScreen();
                	shrinkMiddleArea();

      	}

      	public void expandMiddleArea(){
      	}

      	public void shrinkMiddleArea(){
      	}


}
