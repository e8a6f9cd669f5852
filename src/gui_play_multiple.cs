using UnityEngine;
using UnityEngine.UI;

public class gui_play_multiple : MonoBehaviour
{
  int iAmount = 2;
  int iAmountPrev = 0;
  public Text txtAmount;

  // Start is called before the first frame update
  void Start() { }

  // Update is called once per frame
  void Update()
  {
    // Text and iPlayCount are written only when the amount changes; iAmountPrev starting at 0
    // forces the first write.
    if (iAmountPrev == iAmount)
      return;

    iAmountPrev = iAmount;
    txtAmount.text = iAmount.ToString();
    globals.iPlayCount = iAmount;
  }

  public void Right()
  {
    iAmount++;

    if (6 == iAmount)
      iAmount = 2;
  }

  public void Left()
  {
    iAmount--;

    if (1 == iAmount)
      iAmount = 5;
  }

  public void Play()
  {
    globals.iPlayCount = iAmount;
  }
}
