/*
 * Pastes the system clipboard text into txtField, replacing its contents, on a right mouse click
 * while the pointer is over the area marked by OnEnter and OnLeave.
 */
using UnityEngine;
using UnityEngine.UI;

public class mouse_paste : MonoBehaviour
{
    private bool bIsOver = false;
    public InputField txtField;

    public void OnEnter()
    {
        bIsOver = true;
    }


    public void OnLeave()
    {
        bIsOver = false;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (!bIsOver)
        {
            return;
        }

        if (Input.GetMouseButtonDown(1))
        {
            txtField.text = GUIUtility.systemCopyBuffer;
        }
    }
}
