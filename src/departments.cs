/*
 * Builds a list of department toggles from a slash-separated string, then stores the one the user
 * checks. The string is either already held in globals or fetched once from a web endpoint, using
 * the first 20 characters of the license code as the key. Update runs this setup a single time,
 * guarded by globals.bInitDepartments: the value "---" in globals.sDepartments triggers the fetch,
 * and any other value is listed directly. Click reads the first checked toggle, saves it and the
 * department string to PlayerPrefs, and moves the program state on. A failed request, or a
 * response with no separator, also moves the state on without showing a list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class departments : MonoBehaviour
{
    const int STATE_PREVIOUS_SELECTION = 2;
    const int LICENSE_STR_LENGTH = 20;
    /// <summary>
    /// CreateList stops once the index exceeds DEP_ITEMS, so at most 20 items (indices 0 to 19) are
    /// created; from index DEP_ITEMS_R (10) on, items go under ParentR instead of Parent.
    /// </summary>
    const int DEP_ITEMS = 19;
    const int DEP_ITEMS_R = 10;

    public Transform Parent;
    public Transform ParentR;
    public GameObject goDepartment;
    public GameObject goDepartmentR;
    private int iItems = 0;
    public Button btnConfirm;
    /// <summary>
    /// Holds the created items in order; only the first iItems entries are valid and read by
    /// GetSelection.
    /// </summary>
    GameObject[] goListItems = new GameObject[100];
    string sSelected = "";
    public void Click()
    {
        string sDepartment = "";

        sDepartment = GetSelection();
        // An empty result means no toggle is checked, so nothing is saved and the program state
        // stays put.
        if (("" != sDepartment))
        {
            sSelected = sDepartment;
            Debug.Log("Selected:" + sSelected);
            // The current department list string is stored under DepartmentsPrev alongside the
            // chosen name.
            PlayerPrefs.SetString("DepartmentsPrev", globals.sDepartments);
            PlayerPrefs.SetString("Department", sSelected);

            globals.sDepartment = sSelected;
            PlayerPrefs.Save();
            globals.iProgramState = STATE_PREVIOUS_SELECTION;
        }
    }

    /// <summary>
    /// Returns the label text of the first checked toggle among the created items, or an empty
    /// string if none is checked.
    /// </summary>
    string GetSelection()
    { 
        int i = 0;

        for (i = 0; i < iItems; i++)
        {
            GameObject goListItem = goListItems[i];
            if (goListItem.transform.GetComponent<Toggle>().isOn)
            {
                return goListItem.transform.Find("Label").GetComponent<Text>().text;
            }           
        }
        return "";
    }

    IEnumerator UpdateReportingDepartments()
    {
        string sLic = "";
        string sURL = "";
        // A shorter license code skips the request entirely, leaving both the list and the program
        // state unchanged.
        if (globals.sSettingsLicCode.Length >= LICENSE_STR_LENGTH)
        {
            //Grab the license number
            sLic = globals.sSettingsLicCode.Substring(0, LICENSE_STR_LENGTH);
            sURL = "https://admin.vendor.example/public/departments.php?input=" + sLic;
            Debug.Log(sURL);
            UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get(sURL);
            www.timeout = 5;
            yield return www.Send();

            if (www.isNetworkError || www.isHttpError) //Not available, move forward
            {
                Debug.Log(www.error);
                globals.iProgramState = STATE_PREVIOUS_SELECTION;
            }
            else
            {
                // Show results as text
                Debug.Log(www.downloadHandler.text);
                globals.sDepartments = www.downloadHandler.text;
                // Splitting on '/' gives two or more parts only when the text contains a
                // separator: "A/B" gives two parts and is listed, while "A" gives one and is
                // treated as having no departments.
                if (globals.sDepartments.Split('/').Length >= 2) //if the response is at least one string, we have something to show
                {
                    //save the result

                    PlayerPrefs.SetString("Departments", globals.sDepartments);
                    PlayerPrefs.Save();
                    CreateList(globals.sDepartments);
                }
                else //If no department available, move forward
                {
                    // The "-" stored here is the same value that CreateList treats as the end of
                    // the list.
                    PlayerPrefs.SetString("Departments", "-");
                    PlayerPrefs.Save();
                    globals.iProgramState = STATE_PREVIOUS_SELECTION;
                }
            }
            www.Dispose();
        }
    }


    void CreateList(string sDepartments)
    {
        string[] cDepartments;
        int i = 0;
        iItems = 0;

        //Split the Departments array
        cDepartments = sDepartments.Split('/');
        for (i = 0; i < cDepartments.Length; i++)
        {
            // Index 20, the 21st entry, ends the loop; a "-" entry ends it earlier, so "A/B/-"
            // lists two items.
            if ( i > DEP_ITEMS)
            {
                break;
            }
            if ("-" == cDepartments[i])
            {
                break;
            }
            goListItems[i] = AddListItem(cDepartments[i], i);
        }
        // iItems becomes the index where the loop stopped, which equals the number of items
        // created.
        iItems = i;
    }

    GameObject AddListItem(string sValue, int i)
    {
        GameObject newElement;

        if (i >= DEP_ITEMS_R)
        {
            newElement = Instantiate(goDepartmentR, ParentR);
        }
        else
        {
            newElement = Instantiate(goDepartment, Parent);
        }
        newElement.SetActive(true);
        Text txtLabel = newElement.transform.Find("Label").GetComponent<Text>();
        txtLabel.text = sValue;

        return newElement;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is set right after the work starts, so neither path runs again on later frames,
        // even while the request is still pending.
        if (!globals.bInitDepartments) //init departments once
        {
            if ("---" == globals.sDepartments)
            {
                StartCoroutine(UpdateReportingDepartments());
            }
            else
            {
                CreateList(globals.sDepartments);
            }
            globals.bInitDepartments = true;
        }         
    }
}
