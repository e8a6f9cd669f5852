/*
 * Keeps the last ticked toggle of eight from being unticked. Each frame, Update counts the ticked
 * toggles. Only when that count differs from the previous frame does it either lock the single
 * ticked toggle (exactly one) or unlock all eight (any other count).
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingOwnTimes : MonoBehaviour
{
	public Toggle tglOwnTime1;
	public Toggle tglOwnTime2;
	public Toggle tglOwnTime3;
	public Toggle tglOwnTime4;
	public Toggle tglOwnTime5;
	public Toggle tglOwnTime6;
	public Toggle tglOwnTime7;
	public Toggle tglOwnTime8;

	/// <summary>
	/// Count from the previous frame; it starts at 0, so nothing is locked or unlocked until at
	/// least one toggle is ticked.
	/// </summary>
	int iGroupCountPrev;

	/// <summary>
	/// Returns 0 to 8, adding one for each toggle whose isOn is true.
	/// </summary>
	int iCountSelectedGroups()
	{
		int
			iRetGroupCount=0;

		if(tglOwnTime1.isOn)
		{
			iRetGroupCount=iRetGroupCount+1;
		}
		if(tglOwnTime2.isOn)
		{
			iRetGroupCount=iRetGroupCount+1;
		}
		if(tglOwnTime3.isOn)
		{
			iRetGroupCount=iRetGroupCount+1;
		}
		if(tglOwnTime4.isOn)
		{
			iRetGroupCount=iRetGroupCount+1;
		}
		if(tglOwnTime5.isOn)
		{
			iRetGroupCount=iRetGroupCount+1;
		}
		if(tglOwnTime6.isOn)
		{
			iRetGroupCount=iRetGroupCount+1;
		}
		if(tglOwnTime7.isOn)
		{
			iRetGroupCount=iRetGroupCount+1;
		}
		if(tglOwnTime8.isOn)
		{
			iRetGroupCount=iRetGroupCount+1;
		}

		return iRetGroupCount;

	}

	/// <summary>
	/// Only ticked toggles are touched; unticked ones keep their interactable value. It is called
	/// when exactly one is ticked, so it locks that one.
	/// </summary>
	void DisableSelectedGroups()
	{
		if(tglOwnTime1.isOn)
		{
			tglOwnTime1.interactable=false;
		}
		if(tglOwnTime2.isOn)
		{
			tglOwnTime2.interactable=false;
		}
		if(tglOwnTime3.isOn)
		{
			tglOwnTime3.interactable=false;
		}
		if(tglOwnTime4.isOn)
		{
			tglOwnTime4.interactable=false;
		}
		if(tglOwnTime5.isOn)
		{
			tglOwnTime5.interactable=false;
		}
		if(tglOwnTime6.isOn)
		{
			tglOwnTime6.interactable=false;
		}
		if(tglOwnTime7.isOn)
		{
			tglOwnTime7.interactable=false;
		}
		if(tglOwnTime8.isOn)
		{
			tglOwnTime8.interactable=false;
		}
	}

	/// <summary>
	/// Unlocks all eight whatever their state, undoing DisableSelectedGroups.
	/// </summary>
	void EnableGroups()
	{
		tglOwnTime1.interactable=true;
		tglOwnTime2.interactable=true;
		tglOwnTime3.interactable=true;
		tglOwnTime4.interactable=true;
		tglOwnTime5.interactable=true;
		tglOwnTime6.interactable=true;
		tglOwnTime7.interactable=true;
		tglOwnTime8.interactable=true;
	}

	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		int
			iGroupCount;

		iGroupCount=iCountSelectedGroups();

		// Example: toggles 2 and 5 ticked gives 2, so all are unlocked; unticking 5 gives 1, so
		// toggle 2 is locked; ticking 3 gives 2 again, so both are unlocked.
		if(iGroupCount!=iGroupCountPrev)
		{
			if(1==iCountSelectedGroups())
			{
				DisableSelectedGroups();
			}
			else
			{
				EnableGroups();
			}
		}

		// Stored every frame, so the next change is measured against this frame.
		iGroupCountPrev=iGroupCount;
	}
}
