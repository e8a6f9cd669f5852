/*
 * Sets the guide image for the selected exercise from the low four bits of its type, with each bit
 * standing for a position as the case comments list. Update does this work only when
 * globals.iSelectedVideo changes, tracked in iPrev.
 */
using UnityEngine;
using UnityEngine.UI;

public class exinstructions : MonoBehaviour
{
    public Image imgTarget;
    public Sprite exGuideImage_Sit;
    public Sprite exGuideImage_Stand;
    public Sprite exGuideImage_Sit_Stand;
    public Sprite exGuideImage_Sit_Rubberband;
    public Sprite exGuideImage_Stand_Rubberband;
    public Sprite exGuideImage_Sit_Stand_Rubberband;
    public Sprite exGuideImage_Stand_Stick;

    /// <summary>
    /// Starts at 0, so a selected video of 0 is not handled until another video has been selected
    /// first.
    /// </summary>
    int iPrev = 0;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        int iType = 0;

        if (iPrev == globals.iSelectedVideo)
        {
            return;
        }
        iPrev = globals.iSelectedVideo;

        iType = globals.GetExType(globals.iSelectedVideo);
        // The mask keeps bits 0 to 3, so a type of 37 (0x25) becomes 5 and shows the
        // sit-and-rubber-band image.
        iType = (iType & 0b00001111);
        switch (iType)
        {
            case 1: //position 1 = 1
                imgTarget.sprite = exGuideImage_Sit;
                break;
            case 2: //postion 2 = 2
                imgTarget.sprite = exGuideImage_Stand;
                break;
            case 3: //postions 1,2 = 3
                imgTarget.sprite = exGuideImage_Sit_Stand;
                break;
            case 5: //postitions 1,3 = 5
                imgTarget.sprite = exGuideImage_Sit_Rubberband;
                break;
            case 6: //postions 2,3 = 6
                imgTarget.sprite = exGuideImage_Stand_Rubberband;
                break;
            case 7: //postions 1,2,3 = 7
                imgTarget.sprite = exGuideImage_Sit_Stand_Rubberband;
                break;
            // These values, along with 0 and 11 to 15, which have no case, leave the current
            // sprite unchanged.
            case 4: //postion 3 = 4
            case 8: //postion 4 = 8
            case 9: //postions 1,4 = 9
                break;
            case 10: //postions 2,4 = 10
                imgTarget.sprite = exGuideImage_Stand_Stick;
                break;
        }
    }
}
