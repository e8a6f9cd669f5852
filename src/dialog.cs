/*
 * Shows or hides a quit-confirmation panel: Show displays it, Back cancels a pending quit and
 * hides it, and Close hides it, sets the exit program state and quits the application.
 */
using UnityEngine;

public class dialog : MonoBehaviour
{
    const int STATE_EXIT = 11;

    public GameObject goDialog;
    public bool bDisplaying;

    public bool Status()
    {
        return bDisplaying;
    }
    public void Show()
    {
        goDialog.SetActive(true);
        bDisplaying = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        goDialog.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void Back()
    {
        Application.CancelQuit();
        bDisplaying = false;
        goDialog.SetActive(false);
    }

    public void Close()
    {
        goDialog.SetActive(false);
        globals.iProgramState = STATE_EXIT;
        Application.Quit();
    }
}
