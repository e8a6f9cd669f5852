/*
 * Adjusts the program list every frame: large screens get tab labels at font size 24; small
 * screens get a scale chosen by orientation, with portrait height squashed to 0.95.
 */
using UnityEngine;
using UnityEngine.UI;

public class gui_programs : MonoBehaviour
{
  public RectTransform rtProgramarea;
  public RectTransform rtProgramContentArea;
  public GameObject goProgramContentArea;
  public Text txtTabGroups;
  public Text txtTabFavourites;
  Vector3 orgPos;
  Vector2 orgArea;

  // Start is called before the first frame update
  void Start()
  {
    orgPos = gameObject.transform.position;
    orgArea = gameObject.GetComponent<RectTransform>().offsetMax;
  }

  // Update is called once per frame
  void Update()
  {
    if (globals.bGuiSmallScreen == false)
    {
      txtTabGroups.fontSize = 24;
      txtTabFavourites.fontSize = 24;
      // Returning here leaves the scale untouched on large screens.
      return;
    }

    if (globals.Orientation == DeviceOrientation.Portrait)
    {
      float fMaxY = (float)Screen.height / (float)Screen.width;
      gameObject.transform.localScale = new Vector3(1.0f, 0.95f, 0.0f);
    }
    if (globals.Orientation == DeviceOrientation.LandscapeLeft)
    {
      float fMaxY = (float)Screen.width / (float)Screen.height;
      // Landscape-left restores full scale; other orientations keep whatever scale was last set.
      gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 0.0f);
    }
  }
}
