/*
 * Rescales the background when the global orientation changes: portrait 3x always, landscape-left
 * 1.5x on small screens, 1x otherwise.
 */
using UnityEngine;

public class gui_bg : MonoBehaviour
{
  public GameObject goBg;
  /// <summary>
  /// Unknown start makes the first frame apply a scale unless globals report Unknown too.
  /// </summary>
  private DeviceOrientation dePrev = DeviceOrientation.Unknown;

  // Start is called before the first frame update
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
    if (dePrev == globals.Orientation)
      return;

    if (globals.bGuiSmallScreen)
    {
      if (globals.Orientation == DeviceOrientation.Portrait)
      {
        goBg.transform.localScale = new Vector3(3.0f, 3.0f, 0);
      }
      if (globals.Orientation == DeviceOrientation.LandscapeLeft)
      {
        goBg.transform.localScale = new Vector3(1.5f, 1.5f, 0);
      }
    }
    else
    {
      if (globals.Orientation == DeviceOrientation.Portrait)
      {
        goBg.transform.localScale = new Vector3(3.0f, 3.0f, 0);
      }
      if (globals.Orientation == DeviceOrientation.LandscapeLeft)
      {
        goBg.transform.localScale = new Vector3(1.0f, 1.0f, 0);
      }
    }

    // Recorded even for unmatched orientations, which then keep the previous scale.
    dePrev = globals.Orientation;
  }
}
