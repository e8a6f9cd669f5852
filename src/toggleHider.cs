using UnityEngine;
using UnityEngine.UI;

// show chalkboard image at back layer of the ui that has a specific ui element visible
// chalk board visible on timing, hidden on other ui in which case it would be getting into the way
public class toggleHider : MonoBehaviour {

    public UnityEngine.UI.Toggle tgl;

    private void Start()
    {
    }

    // Update is called once per frame
    void Update () {
        // Needs an Image on this object. It is visible exactly while the toggle is on, checked
        // every frame.
        if (tgl.isOn == true)
            gameObject.GetComponent<Image>().enabled = true;
        else
            gameObject.GetComponent<Image>().enabled = false;
    }
}
