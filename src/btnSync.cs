/*
 * Lets other code switch this object's Toggle on via setOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class btnSync : MonoBehaviour {
	
	public void setOn() {
		gameObject.GetComponent<Toggle>().isOn =true;
	}
    	void Update () {
    	}
}
