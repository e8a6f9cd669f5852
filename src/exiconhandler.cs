/*
 * Each frame, shows either the add-favourite or the remove-favourite button for
 * globals.iSelectedVideo, and only while the play button is active. isFav scans the first
 * globals.iFavCount entries of globals.iFavourites.
 */
using UnityEngine;
using UnityEngine.UI;

public class exiconhandler : MonoBehaviour
{
    const int FAV_MAX_ITEMS = 50;

    public UnityEngine.UI.Button btnPlay;
    public UnityEngine.UI.Button btnAddFav;
    public UnityEngine.UI.Button btnRmFav;
    
    public bool isFav(int iVideo)
    {
        for(int i = 0; i < globals.iFavCount; i++)
        {
            if(globals.iFavourites[i] == iVideo)
            {
                return true;
            }
        }
        return false;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (btnPlay.IsActive())
        {
            if (true == isFav(globals.iSelectedVideo))
            {
                btnAddFav.gameObject.SetActive(false);
                btnRmFav.gameObject.SetActive(true);
            }
            else
            {
                // Once 50 favourites exist, this branch does not activate the add button.
                if (globals.iFavCount < FAV_MAX_ITEMS)
                {
                    btnAddFav.gameObject.SetActive(true);
                }
                btnRmFav.gameObject.SetActive(false);
            }
        }
        else
        {
            btnAddFav.gameObject.SetActive(false);
            btnRmFav.gameObject.SetActive(false);
        }
    }
}
