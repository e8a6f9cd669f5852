using UnityEngine;
using UnityEngine.UI;

// help info tooltips pop-up explaining in text what does selected toggle button do (harder/easier)
public class Tooltip : MonoBehaviour {

    public Text txtTooltip;

    public void TooltipShow()
    {
        gameObject.SetActive(true);
    }

    public void TooltipHide()
    {
        gameObject.SetActive(false);
    }


	// Use this for initialization
	void Start () {
        // Starts hidden, so the tooltip only appears after TooltipShow activates this object.
        TooltipHide();
    }
    // called when this gameObject is disabled
    void OnDisable()
    {
        TooltipHide();
    }
    // Update is called once per frame
    void Update () {
	
	}
}
