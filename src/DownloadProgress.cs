using UnityEngine;
using UnityEngine.UI;

public class DownloadProgress : MonoBehaviour
{
    public Text txtPercentage;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Zero and negative values both blank the label, so only a download that has started shows
        // a percentage.
        if (0 < globals.iDownloadProgress)
        {
            txtPercentage.text = globals.iDownloadProgress.ToString() + "%";
        }
        else
        {
            txtPercentage.text = "";
        }
    }
}
