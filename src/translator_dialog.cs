using UnityEngine;
using UnityEngine.UI;

// program quit dialog translator - translates active language identity strings
public class translator_dialog : MonoBehaviour {

    public Text txtMessage;
    public Text txtBack;
    public Text txtForward;

    private void Start()
    {

    }

    // Update is called once per frame
    void Update () {
        // Reassigned every frame, so the dialog follows language changes without tracking the
        // previous language.
        txtMessage.text = parser.Txt("_YOU_ARE_DISCONTINUING_THE_USE_OF_THE_MIVILOR_PROGRAM_AND_THE_REMINDERS_OF_BREAK_EXERCISE");
        txtBack.text    = parser.Txt("_CANCEL");
        txtForward.text = parser.Txt("_STOP");
    }
}
