/*
 * Colours a time input field white or red according to whether the watched text is a valid 24-hour
 * time, and applies settings on each new valid entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class validator : MonoBehaviour
{
    private string txtPrev="";
    public Text txtTime;
    public InputField ifTextField;
    public settings objSettings; // refer to sibling

    void SetState(bool bState)
    {
        if(true==bState)
        {
            //unity seems to have a bug in the version im using--cant access imagecomponent sprite

            ColorBlock cb=ifTextField.colors;
            // ColorBlock is a struct, so the copy is edited and then assigned back. White for both
            // normal and highlighted marks a valid entry.
            cb.normalColor=new Color32(255,255,255,255);
            cb.highlightedColor=new Color32(255,255,255,255);
            ifTextField.colors=cb;
         }
        else
        {
            //unity seems to have a bug in the version im using--cant access imagecomponent sprite

            ColorBlock cb=ifTextField.colors;
            cb.normalColor=new Color32(248,80,80,255);
            cb.highlightedColor=new Color32(248,80,80,255);
            ifTextField.colors=cb;
        }
    }

    public bool TimeValidate(string sTmp)
    {
        int iHour=0;
        int iMin=0;
        string[] a1;

        // Colon and dot are both accepted separators, so 9:05 and 9.05 both split into hour 9 and
        // minute 05. 9:5 fails the two-digit minute check and 24:00 fails the hour range.
        sTmp=sTmp.Replace(":",".");
        a1=sTmp.Split('.');
        if(2!=a1.Length)
        {
            return false;
        }

        string sHour=a1[0];
        string sMin=a1[1];
        if(false==int.TryParse(sHour,out iHour))
        {
            return false;
        }
        if(false==int.TryParse(sMin,out iMin))
        {
            return false;            
        }
        if(2!=sMin.Length)
        {
            return false;
        }

        if(iHour<0 || iHour>23)
        {
            return false;
        }
        if(iMin<0 || iMin>59)
        {
            return false;
        }
        return true;
    }

    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
        // Runs once per text change; SettingsChange is called only for valid times.
        if(null!=txtTime && txtPrev!=txtTime.text)
        {
            if(true==TimeValidate(txtTime.text))
            {
                SetState(true);
                objSettings.SettingsChange();
            }
            else
            {
                SetState(false);
            }
            txtPrev=txtTime.text;
        }
    }   
}
