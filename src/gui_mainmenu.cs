/*
 * On small screens, sets the menu's scale, layout spacing and update-notice visibility every frame
 * from the global orientation: portrait gives 3x, spacing 20, notice hidden; landscape-left 2x,
 * spacing 48, notice shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class gui_mainmenu : MonoBehaviour
{
  public HorizontalLayoutGroup layout;
  public GameObject goUpdateAvailable;

  // Start is called before the first frame update
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
    // Larger screens are left as configured.
    if (globals.bGuiSmallScreen)
    {
      if (globals.Orientation == DeviceOrientation.Portrait)
      {
        gameObject.transform.localScale = new Vector3(3.0f, 3.0f, 0);
        layout.spacing = 20;
        goUpdateAvailable.SetActive(false);
      }
      if (globals.Orientation == DeviceOrientation.LandscapeLeft)
      {
        gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 0);
        layout.spacing = 48;
        goUpdateAvailable.SetActive(true);
      }
    }
  }
}
