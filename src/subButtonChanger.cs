using UnityEngine;
using UnityEngine.UI;

// in subscription expired pop-up dialog buy order buttons. replace background image acccording toggle state

public class subButtonChanger : MonoBehaviour {

    public Toggle toggle;
    public Image myButton;
    public Sprite firstImage;
    public Sprite secondImage;

    private bool bPrev = false;
    private bool bInit = true;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        
        // board visibility state have changed or first update after initialization
        if ((bPrev != toggle.isOn) || (true == bInit))
        {
            if (toggle.isOn == true)
            {
                myButton.sprite = firstImage;
            }
            else
            { 
                myButton.sprite = secondImage;
            }
        }
        // The sprite is set only when isOn differs from last frame's value. bInit forces one
        // assignment on the first frame, whatever the toggle's state.
        bPrev = toggle.isOn;
        if (true == bInit)
            bInit = false;
    }
}
