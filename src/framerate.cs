/*
 * Runs uncapped while globals.iProgramState is 7 and is capped at 25 frames per second otherwise,
 * checked again every frame.
 */
using UnityEngine;

public class framerate : MonoBehaviour {

void Awake () { 
}

void Start () {
}

void Update () {
    if (globals.iProgramState == 7) {
        // show exercise
        Application.targetFrameRate = -1; // max
 
    } else {
        Application.targetFrameRate = 25;        
    }
}



}
