using UnityEngine;

public class orientation : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        globals.Orientation = DeviceOrientation.LandscapeLeft;
    }

    // Update is called once per frame
    void Update()
    {
        // Reassigned every frame, so the global always reads LandscapeLeft.
        globals.Orientation = DeviceOrientation.LandscapeLeft;
    }
}
