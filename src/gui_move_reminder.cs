using UnityEngine;
using UnityEngine.UI;

public class gui_move_reminder : MonoBehaviour
{
  int iAmount = 10;
  int iAmountPrev = 0;
  public Text txtAmount;

  // Start is called before the first frame update
  void Start() { }

  // Update is called once per frame
  void Update()
  {
    txtAmount.text = iAmount.ToString() + " " + parser.Txt("_SKIP_MIN");
    globals.iNotificationDelay = iAmount;
  }

  public void Right()
  {
    // Cycles 10..60 in steps of 10, so 60 wraps to 10.
    iAmount += 10;

    if (70 == iAmount)
      iAmount = 10;
  }

  public void Left()
  {
    // 10 wraps back to 60.
    iAmount -= 10;

    if (0 == iAmount)
      iAmount = 60;
  }
}
