using UnityEngine;
using UnityEngine.UI;

// buttons changes color when clicked
// toggle button(s) changes text color when active
// custom background as is is not capable of change color when clicked
public class buttonTextChanger : MonoBehaviour {

    public Text txt;

    // Update is called once per frame
    void Update () {
        // Polled every frame, so the text color follows isOn however it changes. Needs a Toggle on
        // the same object.
        if (GetComponent<UnityEngine.UI.Toggle>().isOn == true)
            txt.color =  UnityEngine.Color.black;
        else
            txt.color = UnityEngine.Color.white;
    }
}
