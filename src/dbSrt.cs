/*
 * Loads the subtitle rows of one video in the current language from tbl_srt, ordered by rowid,
 * into the shared globals arrays, and records how many rows were loaded.
 */
using UnityEngine;
using SimpleSQL;
using UnityEngine.UI;

public class dbSrt : MonoBehaviour {

	public SimpleSQLManager dbManager;         
	public Text outputText;
    
      	public void LoadSrt(int iVideo){

              	SimpleDataTable tmpST = new SimpleDataTable();
              	string tmpSQL = "";
      		int iCount = 0;

              	tmpSQL = "select video, language, rowid, begin_time, end_time, subtitle from tbl_srt where language = "
      			+ globals.iSettingsLanguage.ToString() + " and video = " + iVideo.ToString() + " order by rowid";
              	tmpST = dbManager.QueryGeneric(tmpSQL);
      		print(iCount);
      		// The arrays are sized to the result count, so a video with no subtitles gives empty
      		// arrays and an iSubtitleRows of 0.
      		globals.srt_subtitles = new string[tmpST.rows.Count];
      		globals.srt_begin = new int[tmpST.rows.Count];
      		globals.srt_end = new int[tmpST.rows.Count];
              	foreach(SimpleDataRow row in tmpST.rows){

      			globals.srt_subtitles[iCount] = row["subtitle"].ToString() ;
              		globals.srt_begin[iCount] = (int) row["begin_time"];
              		globals.srt_end[iCount] = (int) row["end_time"];

      			iCount++;  

              	}
              	globals.iSubtitleRows = iCount;

      	}

}
