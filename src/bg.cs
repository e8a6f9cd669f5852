/*
 * Picks the background sprite by the current month at start, choosing one of twelve
 * inspector-assigned sprites for the Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class bg : MonoBehaviour {
	
	public Image 	imgBg;
	public Sprite	imgSource1;
	public Sprite	imgSource2;
	public Sprite	imgSource3;
	public Sprite	imgSource4;
	public Sprite	imgSource5;
	public Sprite	imgSource6;
	public Sprite	imgSource7;
	public Sprite	imgSource8;
	public Sprite	imgSource9;
	public Sprite	imgSource10;
	public Sprite	imgSource11;
	public Sprite	imgSource12;

      	// Use this for initialization
      	void Start () {
    // DateTime.Now.Month is local time and runs 1 to 12, so exactly one case matches; in March,
    // for example, imgSource3 is shown. The choice is made once, so a running app keeps its sprite
    // after the month changes.
    switch(System.DateTime.Now.Month){
    case 1:
    	imgBg.sprite = imgSource1; break;
    case 2:
    	imgBg.sprite = imgSource2; break;
    case 3:
    	imgBg.sprite = imgSource3; break;
    case 4:
    	imgBg.sprite = imgSource4; break;
    case 5:
    	imgBg.sprite = imgSource5; break;
    case 6:
    	imgBg.sprite = imgSource6; break;
    case 7:
    	imgBg.sprite = imgSource7; break;
    case 8:
    	imgBg.sprite = imgSource8; break;
    case 9:
    	imgBg.sprite = imgSource9; break;
    case 10:
    	imgBg.sprite = imgSource10; break;
    case 11:
    	imgBg.sprite = imgSource11; break;
    case 12:
    	imgBg.sprite = imgSource12; break;

    }


      	}

      void Update () {
      }
}
