using UnityEngine;
using UnityEngine.UI;

public class gui_help : MonoBehaviour
{
  public RectTransform rtHelp;
  public GameObject goFeedback;

  // Start is called before the first frame update
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
    if (globals.bPersonalLicencing)
      goFeedback.SetActive(true);
    else
      goFeedback.SetActive(false);

    // Large screens keep the editor position; the small-screen offset is reapplied every frame.
    if (globals.bGuiSmallScreen == false)
      return;

    rtHelp.anchoredPosition = new Vector3(rtHelp.anchoredPosition.x, -40.0f);
  }
}
