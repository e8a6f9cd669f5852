/*
 * Keeps the favourites in globals.iFavourites, with globals.iFavCount as the length, in insertion
 * order and without duplicates. A successful add and every remove call rebuild the random pool and
 * flag the settings for saving. The toggle and add/remove entry points all act on
 * globals.iSelectedVideo.
 */
using UnityEngine;

public class favourites : MonoBehaviour {

/// <summary>
/// Adds 1, 2 and 3, then removes them in a different order, all on the live globals list.
/// </summary>
private void UnitTest() {
    AddFav(1);
    AddFav(2);
    AddFav(3);

    RmFav(1);
    RmFav(3);
    RmFav(2);
}

public void FavClick(bool bState) {
    // set my selected video as favourite
    
    if (isFav(globals.iSelectedVideo)) {
        RmFav(globals.iSelectedVideo);
    } else {
        AddFav(globals.iSelectedVideo);
    }
}

public bool isFav(int iVideo) {
    // checks if a video is already a favourite
    int iCount;
    
    for (iCount = 0; iCount < globals.iFavCount; iCount++) {
        if (globals.iFavourites[iCount] == iVideo) {
            return true;
        }
    }
    return false;
}

public void AddFav(int iFav) {
    // add new favourite

    if (isFav(iFav)) {
        return;
    }
    if (globals.iFavCount >= 50) { // 50 = array size of iFavourites
        return;
    }
    globals.iFavourites[globals.iFavCount] = iFav;
    globals.iFavCount++;
    
    globals.initRandomPool();
    globals.bSettingsNeedSave = true;
}

/// <summary>
/// Removes the first match by copying each later entry one place to the left. For example, [5,7,9]
/// without 7 becomes [5,9] with count 2. The old last element stays in the array beyond the count.
/// </summary>
public void RmFav(int iFav) {
    // remove a favourite
    
    int iCount = 0;
    bool bShift = false;
    
    for (iCount = 0; iCount < globals.iFavCount; iCount++) {
        if (bShift) {
            globals.iFavourites[iCount - 1] = globals.iFavourites[iCount];
            continue;
        }
        
        if (globals.iFavourites[iCount] == iFav) {
            bShift = true;
            continue;
        }        
    }
    
    if (bShift) {
        globals.iFavCount--;
    }
    
    globals.initRandomPool();
    globals.bSettingsNeedSave = true; 
}

public void FavSelected() {
    // button press on Favourites button
    
    if (isFav(globals.iSelectedVideo)) {
        RmFav(globals.iSelectedVideo);
    } else {
        AddFav(globals.iSelectedVideo);
    }
}

public void FavAddSelected() {
    AddFav(globals.iSelectedVideo);
}

public void FavRmSelected() {
    RmFav(globals.iSelectedVideo);
}


void Start () {
}

void Update () {

}

}
