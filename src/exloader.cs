/*
 * Drives a grid of fifty exercise buttons that shows either the selected week or the favourites
 * list, and downloads a week's missing videos one after another. Start gathers the buttons, labels
 * and icons into slot arrays, with slot n at index n-1. It then fills the shared name table and
 * restores the stored week and selection. LoadImages and ShowFavourites decide which slots are
 * visible and what each one shows. DownloadIconsSet and the download coroutine keep the download
 * markers in step with the files on disk, and the hover methods set globals.iSelectedVideo. Update
 * polls globals every frame and redraws the grid when language, quality, view or program state
 * changes.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;

public class exloader : MonoBehaviour {

public GameObject lrPrograms;
public downloader dnlr;

public Button exButton1;
public Button exButton2;
public Button exButton3;
public Button exButton4;
public Button exButton5;
public Button exButton6;
public Button exButton7;
public Button exButton8;
public Button exButton9;
public Button exButton10;
public Button exButton11;
public Button exButton12;
public Button exButton13;
public Button exButton14;
public Button exButton15;
public Button exButton16;
public Button exButton17;
public Button exButton18;
public Button exButton19;
public Button exButton20;
public Button exButton21;
public Button exButton22;
public Button exButton23;
public Button exButton24;
public Button exButton25;
public Button exButton26;
public Button exButton27;
public Button exButton28;
public Button exButton29;
public Button exButton30;
public Button exButton31;
public Button exButton32;
public Button exButton33;
public Button exButton34;
public Button exButton35;
public Button exButton36;
public Button exButton37;
public Button exButton38;
public Button exButton39;
public Button exButton40;
public Button exButton41;
public Button exButton42;
public Button exButton43;
public Button exButton44;
public Button exButton45;
public Button exButton46;
public Button exButton47;
public Button exButton48;
public Button exButton49;
public Button exButton50;

public ScrollRect myScrollRect;

/// <summary>
/// The week currently shown, counted from 1. It indexes the toggle arrays as iSelectedGroup - 1, so
/// it has to stay between 1 and 15.
/// </summary>
public int iSelectedGroup = 1;

/// <summary>
/// Fifteen week toggles for each screen orientation, found by name in Start.
/// </summary>
private Toggle[] tglGroups = new Toggle[15]; //landscape
private Toggle[] tglGroupsP = new Toggle[15]; //portrait

/// <summary>
/// Start fills the slot arrays, and they are indexed by slot number minus one. Every loop in this
/// class assumes exactly 50 slots.
/// </summary>
private Button[] Buttons = new Button[50];
private Button[] ButtonsPlay = new Button[50];

private Text[] Labels = new Text[50];

private Text[] LabelsPlay = new Text[50];
private Text[] LabelsFav = new Text[50];
private Text[] LabelsRmFav = new Text[50];

/// <summary>
/// imgDownload is the per-slot marker for a video that is not on disk yet. imgDownloadHover is the
/// border shown when the hovered slot carries the download-all icon.
/// </summary>
private Image[] imgDownload = new Image[50];
private Image[] imgDownloadHover = new Image[50];

private int iLanguagePrev;
/// <summary>
/// Starting at 999 rather than 0 makes the first Update see a change unless globals.iQuality is
/// itself 999. That way names, grid and hover captions are loaded on the first frame.
/// </summary>
private int iQualityPrev = 999;
private bool bQualityH264Prev;
private int iProgramStatePrev;

private bool bInitClick = true;

/// <summary>
/// Scratch reference that many methods reuse. It holds the handler of whichever button was looked
/// at last, so no method should rely on a value left from an earlier call.
/// </summary>
private downloadIconHandler downloadIcon;
/// <summary>
/// LoadImages sets this true and the download chain sets it false when it starts. The coroutine
/// checks it after each finished file, so switching weeks stops the chain once the current download
/// ends.
/// </summary>
private bool bDownloadAllCancel;

private int iLastGroup;
/// <summary>
/// The last view flag Update has seen. It starts false, so Update refreshes the first time the
/// favourites view is entered.
/// </summary>
private bool bFavouritesviewPrev;

/// <summary>
/// Puts the list back at its top-left corner: a normalized horizontal value of 0 is the left edge
/// and a vertical value of 1 is the top.
/// </summary>
public void ScrollReset() {
  myScrollRect.horizontalNormalizedPosition = 0;
  myScrollRect.verticalNormalizedPosition = 1;
}

/// <summary>
/// Rebuilds globals.sNames from scratch as a table indexed directly by exercise number, with the
/// week in the hundreds part; week 12 entries start at 1201. Any number not listed here stays null,
/// so reading it gives a null label. Each text comes from parser.Txt with the key "EX_" plus the
/// number. Update calls this again after a language change so the table is read again.
/// </summary>
public void SetNames() {
    // names of exercise videos / movies / performances

    globals.sNames = new string[2000];

    // WEEK 1

    globals.sNames[101] = parser.Txt("EX_101");
    globals.sNames[102] = parser.Txt("EX_102");
    globals.sNames[103] = parser.Txt("EX_103");
    globals.sNames[104] = parser.Txt("EX_104");
    globals.sNames[105] = parser.Txt("EX_105");
    globals.sNames[106] = parser.Txt("EX_106");
    globals.sNames[107] = parser.Txt("EX_107");
    globals.sNames[108] = parser.Txt("EX_108");
    globals.sNames[109] = parser.Txt("EX_109");
    globals.sNames[110] = parser.Txt("EX_110");
    globals.sNames[111] = parser.Txt("EX_111");
    globals.sNames[112] = parser.Txt("EX_112");

    // WEEK 2

    globals.sNames[201] = parser.Txt("EX_201");
    globals.sNames[202] = parser.Txt("EX_202");
    globals.sNames[203] = parser.Txt("EX_203");
    globals.sNames[204] = parser.Txt("EX_204");
    globals.sNames[205] = parser.Txt("EX_205");
    globals.sNames[206] = parser.Txt("EX_206");
    globals.sNames[207] = parser.Txt("EX_207");
    globals.sNames[208] = parser.Txt("EX_208");
    globals.sNames[209] = parser.Txt("EX_209");
    globals.sNames[210] = parser.Txt("EX_210");
    globals.sNames[211] = parser.Txt("EX_211");
    globals.sNames[212] = parser.Txt("EX_212");
    globals.sNames[213] = parser.Txt("EX_213");
    globals.sNames[216] = parser.Txt("EX_216");

    // WEEK 3

    globals.sNames[301] = parser.Txt("EX_301");
    globals.sNames[302] = parser.Txt("EX_302");
    globals.sNames[303] = parser.Txt("EX_303");
    globals.sNames[304] = parser.Txt("EX_304");
    globals.sNames[305] = parser.Txt("EX_305");
    globals.sNames[306] = parser.Txt("EX_306");
    globals.sNames[307] = parser.Txt("EX_307");
    globals.sNames[308] = parser.Txt("EX_308");
    globals.sNames[309] = parser.Txt("EX_309");

    // WEEK 4

    globals.sNames[401] = parser.Txt("EX_401");
    globals.sNames[402] = parser.Txt("EX_402");
    globals.sNames[403] = parser.Txt("EX_403");
    globals.sNames[404] = parser.Txt("EX_404");
    globals.sNames[405] = parser.Txt("EX_405");
    
    // WEEK 5

    globals.sNames[501] = parser.Txt("EX_501");
    globals.sNames[502] = parser.Txt("EX_502");
    globals.sNames[503] = parser.Txt("EX_503");
    globals.sNames[504] = parser.Txt("EX_504");

    // WEEK 6

    globals.sNames[601] = parser.Txt("EX_601");
    globals.sNames[602] = parser.Txt("EX_602");
    globals.sNames[603] = parser.Txt("EX_603");
    globals.sNames[604] = parser.Txt("EX_604");
    globals.sNames[605] = parser.Txt("EX_605"); 
    globals.sNames[606] = parser.Txt("EX_606");
    globals.sNames[607] = parser.Txt("EX_607");
    globals.sNames[609] = parser.Txt("EX_609");
    globals.sNames[614] = parser.Txt("EX_614");

    // WEEK 7

    globals.sNames[701] = parser.Txt("EX_701");
    globals.sNames[702] = parser.Txt("EX_702");
    globals.sNames[703] = parser.Txt("EX_703");
    globals.sNames[704] = parser.Txt("EX_704");
    globals.sNames[705] = parser.Txt("EX_705");
    globals.sNames[706] = parser.Txt("EX_706");

    // WEEK 8
    
    globals.sNames[801] = parser.Txt("EX_801");
    globals.sNames[802] = parser.Txt("EX_802");
    globals.sNames[803] = parser.Txt("EX_803");
    globals.sNames[804] = parser.Txt("EX_804");
    globals.sNames[805] = parser.Txt("EX_805");
    globals.sNames[806] = parser.Txt("EX_806");
    globals.sNames[807] = parser.Txt("EX_807");

    // WEEK 9
    
    globals.sNames[901] = parser.Txt("EX_901");
    globals.sNames[902] = parser.Txt("EX_902");
    globals.sNames[903] = parser.Txt("EX_903");

    // WEEK 10
       
    globals.sNames[1001] = parser.Txt("EX_1001");
    globals.sNames[1002] = parser.Txt("EX_1002");
    globals.sNames[1003] = parser.Txt("EX_1003");
    globals.sNames[1004] = parser.Txt("EX_1004");
    globals.sNames[1005] = parser.Txt("EX_1005");
    globals.sNames[1006] = parser.Txt("EX_1006");
    globals.sNames[1007] = parser.Txt("EX_1007");
    globals.sNames[1013] = parser.Txt("EX_1013");
    globals.sNames[1015] = parser.Txt("EX_1015");

    // WEEK 11
       
    globals.sNames[1101] = parser.Txt("EX_1101");
    globals.sNames[1102] = parser.Txt("EX_1102");
    globals.sNames[1103] = parser.Txt("EX_1103");
    globals.sNames[1104] = parser.Txt("EX_1104");
    globals.sNames[1105] = parser.Txt("EX_1105");
    globals.sNames[1106] = parser.Txt("EX_1106");
    globals.sNames[1107] = parser.Txt("EX_1107");
    globals.sNames[1108] = parser.Txt("EX_1108");
    globals.sNames[1109] = parser.Txt("EX_1109");
    
    // WEEK 12
    
    globals.sNames[1201] = parser.Txt("EX_1201");
    globals.sNames[1202] = parser.Txt("EX_1202");
    globals.sNames[1203] = parser.Txt("EX_1203");
    globals.sNames[1204] = parser.Txt("EX_1204");
    globals.sNames[1205] = parser.Txt("EX_1205");
    globals.sNames[1206] = parser.Txt("EX_1206");
    globals.sNames[1207] = parser.Txt("EX_1207");
    globals.sNames[1209] = parser.Txt("EX_1209");
    globals.sNames[1210] = parser.Txt("EX_1210");
    globals.sNames[1212] = parser.Txt("EX_1212");
    
    // WEEK 13
       
    globals.sNames[1301] = parser.Txt("EX_1301");
    globals.sNames[1302] = parser.Txt("EX_1302");
    globals.sNames[1303] = parser.Txt("EX_1303");
    globals.sNames[1304] = parser.Txt("EX_1304");

    // WEEK 14
       
    globals.sNames[1401] = parser.Txt("EX_1401");
    globals.sNames[1402] = parser.Txt("EX_1402");
    globals.sNames[1403] = parser.Txt("EX_1403");
    globals.sNames[1404] = parser.Txt("EX_1404");
    globals.sNames[1405] = parser.Txt("EX_1405");
    
    // WEEK 15
       
    globals.sNames[1501] = parser.Txt("EX_1501");
    globals.sNames[1503] = parser.Txt("EX_1503");
    globals.sNames[1504] = parser.Txt("EX_1504");
    globals.sNames[1506] = parser.Txt("EX_1506");
    globals.sNames[1507] = parser.Txt("EX_1507");
    globals.sNames[1510] = parser.Txt("EX_1510");
    
    // WEEK 16
       
    globals.sNames[1601] = parser.Txt("EX_1601");
    globals.sNames[1604] = parser.Txt("EX_1604");
    globals.sNames[1605] = parser.Txt("EX_1605");
    globals.sNames[1606] = parser.Txt("EX_1606");
    globals.sNames[1607] = parser.Txt("EX_1607");
    globals.sNames[1608] = parser.Txt("EX_1608");
    globals.sNames[1609] = parser.Txt("EX_1609");
    globals.sNames[1617] = parser.Txt("EX_1617");
    globals.sNames[1620] = parser.Txt("EX_1620");
    globals.sNames[1621] = parser.Txt("EX_1621");
    globals.sNames[1625] = parser.Txt("EX_1625");
    globals.sNames[1629] = parser.Txt("EX_1629");

    // WEEK 17

    globals.sNames[1701] = parser.Txt("EX_1701"); 
    globals.sNames[1702] = parser.Txt("EX_1702"); 
    globals.sNames[1703] = parser.Txt("EX_1703"); 
    globals.sNames[1704] = parser.Txt("EX_1704");     
    globals.sNames[1705] = parser.Txt("EX_1705");   
    globals.sNames[1707] = parser.Txt("EX_1707");   
    globals.sNames[1708] = parser.Txt("EX_1708");  
    globals.sNames[1709] = parser.Txt("EX_1709");   
    globals.sNames[1712] = parser.Txt("EX_1712");  

    // WEEK 18
    
    globals.sNames[1999] = parser.Txt("EX_1999"); // empty placeholder


}

/// <summary>
/// Loads a sprite from Resources at "ExImages/&lt;number&gt;_296x296"; for example, 305 loads
/// "ExImages/305_296x296". The as cast gives null when no sprite asset exists at that path.
/// </summary>
private Sprite LoadImage(int iImage) {
  return Resources.Load("ExImages/" + iImage.ToString() + "_296x296", typeof(Sprite)) as Sprite;
}

/// <summary>
/// Returns the Button on the scene object named "exButton" plus the number; for example, 7 finds
/// "exButton7". GameObject.Find only sees active objects.
/// </summary>
private Button GetButton(int iButton) {
	GameObject buttonObj = GameObject.Find("exButton11");
	Button btn = buttonObj.GetComponent<Button>(); 

	buttonObj = GameObject.Find("exButton" + iButton.ToString());
	btn = buttonObj.GetComponent<Button>(); 

	return btn;
}

/// <summary>
/// Builds the name from slot number and suffix; for example, slot 4 with "Play" finds
/// "exButton4Play".
/// </summary>
private Button GetButtonSub(int iButton, string sBtn) {
	GameObject buttonObj = GameObject.Find("exButton" + iButton.ToString() + sBtn);
	Button btn = buttonObj.GetComponent<Button>(); 

	return btn;
}

/// <summary>
/// Maps a visible slot (counted from 1) of a week to an exercise number. It walks the week's
/// entries 1 to 49 through globals.GetExNumberSub and counts only entries that pass the release
/// check, so unreleased ones leave no gap. Example: entries 101 (released), 102 (not released), 103
/// (released), then 1999. Slot 1 gives 101 and slot 2 gives 103. Slot 3 and every later slot give
/// 1999, because a 0 or 1999 entry ends the walk and is returned whatever slot was asked for. If no
/// such entry appears within 49 entries, the result is 0.
/// </summary>
public int GetExNumber(int iGroup, int iEx) {
    int iCount = 1;
    int jj = 1;
    int iExNumber = 0;
    
    while (iCount < 50) {
        iExNumber = globals.GetExNumberSub(iGroup, iCount);
        if (0 == iExNumber || 1999 == iExNumber) {
            return iExNumber;
        }
        if (globals.CheckReleaseSchedule(iExNumber)) {
            if (jj == iEx) {
                return iExNumber;
            }
            jj++;        
        }
        
        iCount++;
    }
    return 0;
}


/// <summary>
/// Returns the first slot of the selected week whose video file is missing. It returns 0 when the
/// week's closing 0 or 1999 entry comes first, which means every listed video is present. The print
/// call logs each exercise number it probes.
/// </summary>
private int GetNextVideoForDownload() {

	int i = 1;
	int exNr = 0;    

    while (i < 51) {
	    exNr = GetExNumber(iSelectedGroup, i);
	    print(exNr);
	    if (1999 == exNr || 0 == exNr) {
	    	return 0;
	    }
	    if (!DownloadCheck(exNr)) {
	    	return i;
	    }
	  
		i++;
	}

	return 0;
}

/// <summary>
/// Reports whether "&lt;number&gt;.mp4" exists under globals.sDataPath. 1999 counts as present, so
/// the closing slot never asks for a download. 0 is not treated specially and is looked up as
/// "0.mp4".
/// </summary>
private bool DownloadCheck(int iVideo) {
    string sFile = "";
    
    if (1999 == iVideo) {
        return true;
    }
    sFile = iVideo.ToString() + ".mp4";
	if (System.IO.File.Exists(globals.sDataPath + "/" +  sFile)) {
    	return true;
	}
	return false;
}

/// <summary>
/// Sets the per-slot download markers for the selected week and decides whether the download-all
/// button in the first 1999 slot is visible. A slot's marker shows when its file is missing.
/// bShowDownload becomes false when any missing file lies before the first 1999 slot; in that case
/// the button is shown, and it is hidden once every earlier video is present. Example: a week with
/// three exercises puts 1999 in slot 4, and if slot 2's file is missing, slot 4's button is shown.
/// </summary>
public void DownloadIconsSet() {
    int iCount = 0;
    int exNr = 0;
    bool bShowDownload = true;
    int iFirstEmpty = 1999;
    
    // Callers that want markers in favourites view, such as RefreshFavourites, set them again
    // after this returns.
    if (globals.bFavouritesView) {
        // Favourites box, do not show download icons
        for (iCount = 1; iCount <= 50; iCount++) {
            imgDownload[iCount - 1].gameObject.SetActive(false);
        }
        return;    
    }
    
    for (iCount = 1; iCount <= 50; iCount++) {
	    exNr = GetExNumber(iSelectedGroup, iCount);
        if (1999 == exNr  && 1999 == iFirstEmpty) {
            iFirstEmpty = iCount;
        }        
	    if (DownloadCheck(exNr)) {
	        // this exercise has been downloaded already
            imgDownload[iCount - 1].gameObject.SetActive(false);
        } else {
            // no download yet
            imgDownload[iCount - 1].gameObject.SetActive(true);
            
            if (1999 == iFirstEmpty) {
                // all previous exercises were downloaded
                bShowDownload = false;
            }
        }
    }    
    
    // Runs only when the week has a 1999 slot, since otherwise there is no download-all button to
    // toggle.
    if (1999 != iFirstEmpty) {    
        Button btn = Buttons[iFirstEmpty - 1];
	    if (bShowDownload) {
            // hide download all icon
            btn.gameObject.SetActive(false);
	    } else {
            // show download all icon
            btn.gameObject.SetActive(true);
        }
    }
}

/// <summary>
/// Fills the grid from a week and sets its download markers. Passing 0 redraws the current week.
/// Any other value selects that week, stores it as "LastGroup" and draws it. Setting
/// bDownloadAllCancel first makes a running download chain stop after its current file.
/// </summary>
public void LoadImages(int iExGroup) {
    int i;
    int exNr;
    bool bDownloadAllIconSet = false;

    globals.iDownloadProgress = 100;
    bDownloadAllCancel = true;

    ScrollReset();   
    
    globals.bFavouritesView = false;   
    
    if (iExGroup == 0) {
        // just reload images all over (for language change)
        iExGroup = iSelectedGroup;
    } else {
        // new week has been selected
        // set the week selection
        iSelectedGroup = iExGroup;
		PlayerPrefs.SetInt("LastGroup", iSelectedGroup);

		// hereby close the previously opened exercise preview
		exClick(0);

    }
    
    // Every slot past the week's last exercise gets 1999 from GetExNumber. The first of these is
    // kept as the download-all button, and each later one becomes 0 and is hidden, so one trailing
    // button remains.
    for (i = 1; i <= 50; i++) {
	    exNr = GetExNumber(iExGroup, i);
	    if (1999 == exNr) {
	        // dont show balnk when unwanted
	        if (bDownloadAllIconSet) {
	            exNr = 0;
	        }
        }
        
	    Button btn = Buttons[i - 1];	    
	    // A 0 here comes either from GetExNumber finding no closing entry or from the rewrite
	    // above, and in both cases the slot is hidden.
	    if (exNr > 0) {
	        // button image
	        btn.image.sprite = LoadImage(exNr);
			btn.gameObject.SetActive(true);
			
			// exercise name
			Labels[i - 1].text = globals.sNames[exNr];

			// Check for downloads and hook up download icon events
            downloadIcon = btn.gameObject.GetComponent<downloadIconHandler>();
			if (1999 == exNr) {
			    bDownloadAllIconSet = true;
				downloadIcon.SetStatusDownloadAll();
			} else {
			    downloadIcon.SetStatusNormal();
			}
		} else {
		    // hide non-exsisting button, all empty buttons from the end
		    btn.gameObject.SetActive(false);		    
	    }
	}

	DownloadIconsSet();
}

/// <summary>
/// Starts the download chain unless globals.bDownloadAll shows one is already running. The flag is
/// set before the coroutine starts, so a second call cannot start another chain, and the coroutine
/// clears the flag when it ends.
/// </summary>
private void DownloadAdd() {
    if (globals.bDownloadAll) {
        // download all is already going on
        return;
    }
    
    globals.bDownloadAll = true; // set download all indication always    
    StartCoroutine(DownloadAddCo());
}

/// <summary>
/// Downloads the selected week's missing videos one at a time, in slot order. Each round finds the
/// first missing slot, marks its icon as downloading and asks dnlr to fetch "&lt;number&gt;". It
/// then polls globals.iDownloadStatus once a second while that value is 0. The chain stops in
/// favourites view, when nothing is missing, on status 2, when bDownloadAllCancel was set during
/// the download, or after 1000 rounds.
/// </summary>
private IEnumerator DownloadAddCo() {
    int iExButton;
    int iEx;
    int iSafety = 1000;
    
    // Cleared here so that only a LoadImages call made during this chain can cancel it.
    bDownloadAllCancel = false;
    while (iSafety-- > 0) {
        if (globals.bFavouritesView) {
            // only view, no downloading 
            break;
        }
        
        iExButton = GetNextVideoForDownload();
        if (iExButton == 0) {
            // no more exercises
            break;
        }

        // Set download icon
        downloadIcon = Buttons[iExButton - 1].gameObject.GetComponent<downloadIconHandler>();
		downloadIcon.SetStatusDownloading();    
        iEx = GetExNumber(iSelectedGroup, iExButton);
        dnlr.doDownload(iEx.ToString(), false);

        while (globals.iDownloadStatus == 0) {
             yield return new WaitForSeconds(1);
        }
        
        if (2 == globals.iDownloadStatus) {
            // Download error, so let the user retry
            break;
        }
        // Markers are redrawn after each file. The next round checks the disk again rather than
        // the markers.
        DownloadIconsSet();
        
        if (bDownloadAllCancel) {
            break;
        }
    }
    // Reached on every exit path, including error and cancel, so a later click can start a new
    // chain.
    globals.bDownloadAll = false;
}  

/// <summary>
/// Handles a click on slot iEx, counted from 1; LoadImages and ShowFavourites pass 0, which does
/// nothing. Otherwise it starts the download chain for the whole week and marks this slot's icon as
/// downloading. It then stores the slot's exercise in globals.iSelectedVideo, taken from the
/// favourites list or from the week.
/// </summary>
public void exClick(int iEx) {
    if (iEx == 0) {
        // no valid button
        return;
    }
    DownloadAdd();

    // set download button status
    downloadIcon = Buttons[iEx - 1].gameObject.GetComponent<downloadIconHandler>();
    downloadIcon.SetStatusDownloading();
    
    if (globals.bFavouritesView) {
        globals.iSelectedVideo = globals.iFavourites[iEx - 1];
    } else {
        globals.iSelectedVideo = GetExNumber(iSelectedGroup, iEx);
    }
}

/// <summary>
/// Restores the hover selection that hoverButtonsOn saved under "LastEx". PlayerPrefs.GetInt gives
/// 0 when nothing has been stored yet.
/// </summary>
public void ShowLastSelection() {
    int iEx;
    
    iEx = PlayerPrefs.GetInt("LastEx");    
    hoverButtonsOn(iEx);
}

/// <summary>
/// Shows the play button only on the hovered slot, and outside favourites view never on a slot
/// whose icon reports a download through QueryDownload. The hover border appears on the hovered
/// slot only when that slot carries the download-all icon. The method then sets
/// globals.iSelectedVideo from the favourites list or the week and stores iEx as "LastEx".
/// </summary>
public void hoverButtonsOn(int iEx) {
    int iCount;

    for (iCount = 0; iCount < 50; iCount++) {
        // visual effect on hover download icon
        downloadIcon = Buttons[iCount].gameObject.GetComponent<downloadIconHandler>();
        if (downloadIcon.QueryDownload() && !globals.bFavouritesView) {
            ButtonsPlay[iCount].gameObject.SetActive(false);
        } else {
            if (iCount + 1 == iEx) { // current hover
                ButtonsPlay[iCount].gameObject.SetActive(true);	        
            } else {
    	        ButtonsPlay[iCount].gameObject.SetActive(false);		    
            }            
        }
        if (iCount + 1 == iEx) {   
            if (downloadIcon.QueryDownloadAllIcon()) {
                imgDownloadHover[iCount].gameObject.SetActive(true);
            }
        }
	    	    
	}

    if (globals.bFavouritesView) {
        globals.iSelectedVideo = globals.iFavourites[iEx - 1];   
    } else {        
        globals.iSelectedVideo = GetExNumber(iSelectedGroup, iEx);
    }
    
    // keep selection for the next time
    PlayerPrefs.SetInt("LastEx", iEx);

}

/// <summary>
/// Undoes hoverButtonsOn for all 50 slots. Icons that report a download get HoverOff, and every
/// hover border and play button is hidden.
/// </summary>
public void hoverButtonsOff() {
    int iCount;
        
    for (iCount = 0; iCount < 50; iCount++) {
        // visual effect on hover download icon
        downloadIcon = Buttons[iCount].gameObject.GetComponent<downloadIconHandler>();        
        if (downloadIcon.QueryDownload()) {
            downloadIcon.HoverOff();
        }
        imgDownloadHover[iCount].gameObject.SetActive(false);
	    ButtonsPlay[iCount].gameObject.SetActive(false);
	}

}

/// <summary>
/// Fills slots 0 to iFavCount-1 with the favourites in list order and hides the remaining slots.
/// Each filled slot's marker is set from the disk. globals.iFavCount must not exceed 50, because
/// slots are indexed directly. Passing true for bRefreshOnly skips the exClick(0) call.
/// </summary>
public void ShowFavourites(bool bRefreshOnly) {
    int iCount;
    int iEx;

    ScrollReset();
    
    if (!bRefreshOnly) {
        // close potentially open exercise preview, except when switching from exercise to stretch program
        exClick(0);
    }
    
    globals.bFavouritesView = true;
    
    for (iCount = 0; iCount < globals.iFavCount; iCount++) {
        iEx = globals.iFavourites[iCount];

	    // button image
	    Buttons[iCount].image.sprite = LoadImage(iEx);
		Buttons[iCount].gameObject.SetActive(true);
		
		// exercise name
		Labels[iCount].text = globals.sNames[iEx];
        if (DownloadCheck(iEx)) {
            // this exercise has been downloaded already
            imgDownload[iCount].gameObject.SetActive(false);
        } else {
            // no download yet
            imgDownload[iCount].gameObject.SetActive(true);
        }
	    	    
	}
	
	// hide unused buttons
	for ( ; iCount < 50; iCount++) {
	    Buttons[iCount].gameObject.SetActive(false);
	}
}

/// <summary>
/// Does the same fill as ShowFavourites without resetting the scroll, and only in favourites view.
/// DownloadIconsSet runs first and hides every marker in that view, so the loop has to come after
/// it to show the markers for missing files.
/// </summary>
public void RefreshFavourites() {
    int iCount;
    int iEx;
	    
    if (!globals.bFavouritesView) {
        return;
    }
    
    DownloadIconsSet();
    
    for (iCount = 0; iCount < globals.iFavCount; iCount++) {
        iEx = globals.iFavourites[iCount];

	    // button image
	    Buttons[iCount].image.sprite = LoadImage(iEx);
		Buttons[iCount].gameObject.SetActive(true);
		
		// exercise name
		Labels[iCount].text = globals.sNames[iEx];
        if (DownloadCheck(iEx)) {
            // this exercise has been downloaded already
            imgDownload[iCount].gameObject.SetActive(false);
        } else {
            // no download yet
            imgDownload[iCount].gameObject.SetActive(true);
        }

	}
	
	// hide unused buttons
	for ( ; iCount < 50; iCount++) {
	    Buttons[iCount].gameObject.SetActive(false);
	}
}


/// <summary>
/// The order of startup steps matters. The slot arrays are wired first, then SetNames fills the
/// labels that LoadImages reads, and then the stored week ("LastGroup", default 1) is restored and
/// drawn. Every object looked up by name must exist and be active, because GameObject.Find returns
/// null otherwise and the GetComponent call that follows fails.
/// </summary>
void Start () {
	int iCount;
	
	
	Buttons[0] = exButton1;
	Buttons[1] = exButton2;
	Buttons[2] = exButton3;
	Buttons[3] = exButton4;
	Buttons[4] = exButton5;
	Buttons[5] = exButton6;
	Buttons[6] = exButton7;
	Buttons[7] = exButton8;
	Buttons[8] = exButton9;
	Buttons[9] = exButton10;
	Buttons[10] = exButton11;
	Buttons[11] = exButton12;
	Buttons[12] = exButton13;
	Buttons[13] = exButton14;
	Buttons[14] = exButton15;
	Buttons[15] = exButton16;
	Buttons[16] = exButton17;
	Buttons[17] = exButton18;
	Buttons[18] = exButton19;
	Buttons[19] = exButton20;
	Buttons[20] = exButton21;
	Buttons[21] = exButton22;
	Buttons[22] = exButton23;
	Buttons[23] = exButton24;
	Buttons[24] = exButton25;
	Buttons[25] = exButton26;
	Buttons[26] = exButton27;
	Buttons[27] = exButton28;
	Buttons[28] = exButton29;
	Buttons[29] = exButton30;
	Buttons[30] = exButton31;
	Buttons[31] = exButton32;
	Buttons[32] = exButton33;
	Buttons[33] = exButton34;
	Buttons[34] = exButton35;
	Buttons[35] = exButton36;
	Buttons[36] = exButton37;
	Buttons[37] = exButton38;
	Buttons[38] = exButton39;
	Buttons[39] = exButton40;
	Buttons[40] = exButton41;
	Buttons[41] = exButton42;
	Buttons[42] = exButton43;
	Buttons[43] = exButton44;
	Buttons[44] = exButton45;
	Buttons[45] = exButton46;
	Buttons[46] = exButton47;
	Buttons[47] = exButton48;
	Buttons[48] = exButton49;
	Buttons[49] = exButton50;
	
	// Each slot's parts are found by appending the slot number to fixed names; for example, slot
	// 12 uses "exButton12Play", "ExLabel12", "imgDownload12" and "imgHoverBorder12".
	for (iCount = 0; iCount < 50; iCount++) {
        // Buttons and Texts for hover effects 
	    ButtonsPlay[iCount] = GetButtonSub(iCount + 1, "Play");

        GameObject lblObj;
        Text lbl;
        
        lblObj = GameObject.Find("ExLabel" + (iCount + 1).ToString());
        lbl = lblObj.GetComponent<Text>();
        Labels[iCount] = lbl;

        GameObject imgObj;
        Image img;
        
        imgObj = GameObject.Find("imgDownload" + (iCount + 1).ToString());
        img = imgObj.GetComponent<Image>();
        imgDownload[iCount] = img;
        
		lblObj = GameObject.Find("exButtonPlayLabel" + (iCount + 1).ToString());
		lbl = lblObj.GetComponent<Text>();
		LabelsPlay[iCount] = lbl;

		lblObj = GameObject.Find("exButtonFavLabel" + (iCount + 1).ToString());
		lbl = lblObj.GetComponent<Text>();
		LabelsFav[iCount] = lbl;

		lblObj = GameObject.Find("exButtonRmFavLabel" + (iCount + 1).ToString());
		lbl = lblObj.GetComponent<Text>();
		LabelsRmFav[iCount] = lbl;

        imgObj = GameObject.Find("imgHoverBorder" + (iCount + 1).ToString());	
        img = imgObj.GetComponent<Image>();

        imgDownloadHover[iCount] = img;

	}
	
    // The toggles are named "exGroupL1" to "exGroupL15" and "exGroupP1" to "exGroupP15".
    for (iCount = 0; iCount < 15; iCount++) {
		GameObject tglObj = GameObject.Find("exGroupL" + (iCount + 1).ToString());
        tglGroups[iCount] = tglObj.GetComponent<Toggle>();

		tglObj = GameObject.Find("exGroupP" + (iCount + 1).ToString());
		tglGroupsP[iCount] = tglObj.GetComponent<Toggle>();
	}
	
	SetNames();
	
	// stored or week 1
	iLastGroup = PlayerPrefs.GetInt("LastGroup", 1);
	iSelectedGroup = iLastGroup;

	// The index is the stored week minus one, so a stored value outside 1 to 15 fails here.
	tglGroups[iSelectedGroup - 1].isOn = true;
	tglGroupsP[iSelectedGroup - 1].isOn = true;

	LoadImages(iSelectedGroup);
    ShowLastSelection();
    
    globals.bFavouritesView = false;
    
    // hide programs
    lrPrograms.SetActive(false);
    
    globals.initRandomPool();
    // Set last, after the grid and the random pool are ready.
    globals.bInitReady = true;
}

/// <summary>
/// Polls shared globals once per frame and keeps a copy of each value it last saw, so it can redraw
/// when one of them changes.
/// </summary>
void Update () {
    if (bFavouritesviewPrev != globals.bFavouritesView) {
        bFavouritesviewPrev = globals.bFavouritesView;
        RefreshFavourites();
    }

    // A change in any of the three re-reads the names and redraws the current view. It also
    // rewrites the three hover-button captions in upper case for all 50 slots.
    if (iLanguagePrev != globals.iSettingsLanguage || globals.iQuality != iQualityPrev || globals.bQualityH264 != bQualityH264Prev) {
        // language or quality changed, reset names/labels, load pictures

        iQualityPrev = globals.iQuality;
        bQualityH264Prev = globals.bQualityH264;
        iLanguagePrev = globals.iSettingsLanguage;

        SetNames();
        
        if (globals.bFavouritesView) {
            RefreshFavourites();
        } else {
            LoadImages(iSelectedGroup);
        }

        int iCount;
        // hover button language names
        for (iCount = 0; iCount < 50; iCount++) {
            LabelsPlay[iCount].text = parser.Txt("_START_VIDEO").ToUpper();
            LabelsFav[iCount].text = parser.Txt("_ADD_TO_FAVOURITES").ToUpper();
            LabelsRmFav[iCount].text = parser.Txt("_REMOVE_FROM_FAVOURITES").ToUpper();
        }
    }
    
    if (iProgramStatePrev != globals.iProgramState) {
        // Only a change from state 7 to state 3 redraws the grid. Favourites are redrawn with
        // bRefreshOnly true, and the week is redrawn through LoadImages(0), which keeps the
        // selected week.
        if (7 == iProgramStatePrev && 3 == globals.iProgramState) {
            if (globals.bFavouritesView) {
                ShowFavourites(true);
            } else {
                LoadImages(0);
            }
        }
        iProgramStatePrev = globals.iProgramState;
    }   
}


}
