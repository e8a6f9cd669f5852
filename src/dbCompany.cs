/*
 * Reads and writes the settings row of tbl_settings through the shared globals fields, appends
 * view events to tbl_views, and counts those events over time windows. LoadSettings fills globals
 * from the table and SaveSettings writes the same fields back, with favourites packed as
 * colon-separated ids by FavStringMake. The view queries compare timestamps in Unix seconds, the
 * form LogView stores. All access goes through the inspector-assigned SimpleSQLManager, which Init
 * opens and Close shuts.
 */
using UnityEngine;
using SimpleSQL;

public class dbCompany : MonoBehaviour {

	public SimpleSQLManager dbManager;

      	/// <summary>
      	/// Joins the first iFavCount ids of globals.iFavourites with colons; for example, 3, 7 and
      	/// 12 become "3:7:12", and a count of 0 gives an empty string.
      	/// </summary>
      	string FavStringMake(){
      		int     iPos = 0;
      		string sFavourites = "";

      		while(iPos < globals.iFavCount){
      			if("" != sFavourites)
      				sFavourites += ":";
      			sFavourites += globals.iFavourites[iPos].ToString();
      			iPos++;
      		}
      		return sFavourites;

      	}
	

        /// <summary>
        /// Copies the settings columns into globals, then unpacks favourites and makes sure a user
        /// key exists before raising bSettingsNeedLoad.
        /// </summary>
        public void LoadSettings(){
      		
      		string sFavourites = "";

              	SimpleDataTable tmpST = new SimpleDataTable();
              	string tmpSQL = "";

              	tmpSQL = "select lic, userkey, timing, groups, favourites, owntime1, owntime2, owntime3, owntime4, owntime5, owntime6, owntime7, owntime8, owntimes, firsttime, language, random, volume, pgmstate, randompos from tbl_settings";
              	tmpST = dbManager.QueryGeneric(tmpSQL);

      		globals.srt_subtitles = new string[100];
      		globals.srt_begin = new int[100];
      		globals.srt_end = new int[100];


              	// Each row overwrites the same globals, so with several rows the last one wins;
              	// with no rows the globals keep their earlier values.
              	foreach(SimpleDataRow row in tmpST.rows){

              		string tmpLic = row["lic"].ToString();
      			// The value "nolic" is never copied, so a license code already held in globals
      			// survives.
      			if("nolic" != tmpLic)
      				globals.sSettingsLicCode = tmpLic;

              		globals.sSettingsUserCode = row["userkey"].ToString();
              		// These (int) casts unbox, so the columns must come back as boxed int or
              		// InvalidCastException is thrown.
              		globals.iSettingsLanguage = (int) row["language"];
              		globals.iSettingsRandomGroups = (int) row["groups"];
              		globals.iSettingsTiming = (int) row["timing"];
      			globals.sSettingsOwnTime1 = row["owntime1"].ToString();
      			globals.sSettingsOwnTime2 = row["owntime2"].ToString();
      			globals.sSettingsOwnTime3 = row["owntime3"].ToString();
      			globals.sSettingsOwnTime4 = row["owntime4"].ToString();
      			globals.sSettingsOwnTime5 = row["owntime5"].ToString();
      			globals.sSettingsOwnTime6 = row["owntime6"].ToString();
      			globals.sSettingsOwnTime7 = row["owntime7"].ToString();
      			globals.sSettingsOwnTime8 = row["owntime8"].ToString();

      			sFavourites = row["favourites"].ToString();

              		globals.iRandomSettings = (int) row["random"];
      			globals.iSettingsTimingOwn = (int) row["owntimes"];
              		globals.iFirstTime = (int) row["firsttime"];
      			globals.iVolume = (int) row["volume"];
      			globals.iPgmState = (int) row["pgmstate"];
      			globals.iRandomPos = (int) row["randompos"];
              	}

      		// Favourites are replaced only when the stored string is non-empty: "3:7:12" fills
      		// slots 0 to 2 and leaves iFavCount at 3, while an empty string keeps the current
      		// list. A piece that is not an integer makes int.Parse throw.
      		if("" != sFavourites){
      			string[] words = sFavourites.Split(':');
      			globals.iFavCount = 0;
      			foreach(string word in words){
      				globals.iFavourites[globals.iFavCount++] = int.Parse(word);
      			}
      		}

      	
      		// An empty or "nokey" user key is replaced by a new globals.GetUniqueID value, which
      		// reaches the table on the next SaveSettings.
      		if("" == globals.sSettingsUserCode || "nokey" == globals.sSettingsUserCode){
      			globals.sSettingsUserCode = globals.GetUniqueID();
      		}
              	globals.bSettingsNeedLoad = true;
      	}

      	/// <summary>
      	/// Rewrites every row of tbl_settings from globals, since the UPDATE has no WHERE clause.
      	/// </summary>
      	public void SaveSettings(){
      		string tmpSQL = "";
      		string sFavStr = FavStringMake();

              	// The ten ? placeholders are bound in textual order (lic, userkey, then owntime1
              	// to owntime8), so the argument list of the QueryGeneric call must keep that
              	// order. Numeric fields and the favourites string are concatenated into the text.
              	tmpSQL = "UPDATE tbl_settings set lic = ?";
                	tmpSQL = tmpSQL + ", userkey = ?";
                	tmpSQL = tmpSQL + ", language = " + globals.iSettingsLanguage.ToString();
                	tmpSQL = tmpSQL + ", groups = " + globals.iSettingsRandomGroups.ToString();
      		tmpSQL = tmpSQL + ", timing = " + globals.iSettingsTiming.ToString();
      		tmpSQL = tmpSQL + ", owntimes = " + globals.iSettingsTimingOwn.ToString();

      		tmpSQL = tmpSQL + ", owntime1 = ?";
      		tmpSQL = tmpSQL + ", owntime2 = ?";
      		tmpSQL = tmpSQL + ", owntime3 = ?";
      		tmpSQL = tmpSQL + ", owntime4 = ?";
      		tmpSQL = tmpSQL + ", owntime5 = ?";
      		tmpSQL = tmpSQL + ", owntime6 = ?";
      		tmpSQL = tmpSQL + ", owntime7 = ?";
      		tmpSQL = tmpSQL + ", owntime8 = ?";

      		tmpSQL = tmpSQL + ", favourites = '" + sFavStr + "'";
      		tmpSQL = tmpSQL + ", random = " + globals.iRandomSettings.ToString();
      		tmpSQL = tmpSQL + ", owntimes = " + globals.iSettingsTimingOwn.ToString();
      		tmpSQL = tmpSQL + ", volume = " + globals.iVolume.ToString();

      		tmpSQL = tmpSQL + ", pgmstate = " + globals.iPgmState.ToString();
      		tmpSQL = tmpSQL + ", randompos = " + globals.iRandomPos.ToString();

                	// firsttime is always saved as 0, so a later LoadSettings reads iFirstTime as
                	// 0.
                	tmpSQL = tmpSQL + ", firsttime = 0";
              	dbManager.QueryGeneric(tmpSQL, globals.sSettingsLicCode, globals.sSettingsUserCode,
              		globals.sSettingsOwnTime1, globals.sSettingsOwnTime2, globals.sSettingsOwnTime3, globals.sSettingsOwnTime4,
              		globals.sSettingsOwnTime5, globals.sSettingsOwnTime6, globals.sSettingsOwnTime7, globals.sSettingsOwnTime8);


      	}

      	/// <summary>
      	/// Appends one row stamped with the current Unix time in seconds from SQLite's
      	/// strftime('%s','now').
      	/// </summary>
      	public void LogView(int ivideo, int iStatus){
      		string tmpSQL = "";

              	tmpSQL = "INSERT INTO tbl_views(timestamp, video, status) VALUES(strftime('%s','now'), " + ivideo.ToString() + ", " + iStatus.ToString() + ")";

              	dbManager.QueryGeneric(tmpSQL);

      	}

      	public void Close(){
              	dbManager.Close();
      	}

      	public void Init() {
              	dbManager.Initialize(true);
      	}

      	/// <summary>
      	/// Counts status 1 views strictly between the two Unix-second bounds. Both ends are
      	/// exclusive, so with bounds 100 and 200 a view at 100 or at 200 is left out.
      	/// </summary>
      	public int QueryCount(long lBegin, long lEnd) {
              	string tmpSQL = "";
              	int iExCount = 0;


              	tmpSQL = "select count(*) as exCount from tbl_views WHERE timestamp>" + lBegin.ToString() + " AND timestamp<" + lEnd.ToString()
              		+ "  and status=1";



              	print(tmpSQL);

              	SimpleDataTable tmpST = new SimpleDataTable();

              	tmpST = dbManager.QueryGeneric(tmpSQL);

              	// count(*) yields a single row, so the loop just reads that one value.
              	foreach (SimpleDataRow row in tmpST.rows) {

                  		iExCount = (int) row["exCount"];

              	}

              	return iExCount;
      	}

      	/// <summary>
      	/// Number of different userkey values among status 1 views in the same exclusive window.
      	/// </summary>
      	public int QueryUserCount(long lBegin, long lEnd) {
              	string tmpSQL = "";
              	int iUserCount = 0;


              	tmpSQL = "select count(distinct userkey) as usercount from tbl_views WHERE timestamp>" + lBegin.ToString() + " AND timestamp<" + lEnd.ToString()
              		+ "  and status=1";



              	

              	SimpleDataTable tmpST = new SimpleDataTable();

              	tmpST = dbManager.QueryGeneric(tmpSQL);

              	foreach (SimpleDataRow row in tmpST.rows) {

                  		iUserCount = (int) row["usercount"];

              	}

              	return iUserCount;
      	}

      	/// <summary>
      	/// The inner query turns each matching timestamp into a UTC calendar date and keeps
      	/// distinct dates; the outer count gives the number of days with at least one view, so
      	/// three views on two dates give 2.
      	/// </summary>
      	public int QueryTotalDays(long lBegin, long lEnd) {
              	string tmpSQL = "";
              	int iDays = 0;

      		tmpSQL = "select count(*) as days from (select distinct ";
      		tmpSQL = tmpSQL + " strftime('%Y-%m-%d',date(timestamp,'unixepoch')) ";
      		tmpSQL = tmpSQL + "from tbl_views WHERE timestamp>" + lBegin.ToString() + " AND timestamp<" + lEnd.ToString()
              		+ "  and status=1)";



              	

              	SimpleDataTable tmpST = new SimpleDataTable();

              	tmpST = dbManager.QueryGeneric(tmpSQL);

              	foreach (SimpleDataRow row in tmpST.rows) {

                  		iDays = (int) row["days"];

              	}

              	return iDays;
      	}

      	/// <summary>
      	/// Same window and filter as QueryCount, read through the alias excount.
      	/// </summary>
      	public int QueryTotalCount(long lBegin, long lEnd) {
              	string tmpSQL = "";
              	int iCount = 0;

      		tmpSQL = "select count(*) as excount from tbl_views WHERE timestamp>" + lBegin.ToString() + " AND timestamp<" + lEnd.ToString()
              		+ "  and status=1";

              	

              	SimpleDataTable tmpST = new SimpleDataTable();

              	tmpST = dbManager.QueryGeneric(tmpSQL);

              	foreach (SimpleDataRow row in tmpST.rows) {

                  		iCount = (int) row["excount"];

              	}

              	return iCount;
      	}


      	/// <summary>
      	/// Writes nextview into every settings row, as there is no WHERE clause.
      	/// </summary>
      	public void NextViewSet(long lNextView) {
              	string tmpSQL = "";

              	tmpSQL = "UPDATE tbl_settings SET nextview = " + lNextView.ToString();

              	dbManager.QueryGeneric(tmpSQL);

      	}
      	/// <summary>
      	/// Returns false when iVideo is among the video ids of the latest iDeep status 1 views, and
      	/// true otherwise. With iDeep 3 and recent videos 5, 2 and 9, asking for 2 returns false
      	/// and asking for 4 returns true; iDeep 0 yields no rows and so true.
      	/// </summary>
      	public bool CheckExHistory(int iVideo, int iDeep){
              	string tmpSQL = "";
      		SimpleDataTable tmpST = new SimpleDataTable();

              	tmpSQL = "select video from tbl_views where status = 1 order by timestamp desc limit " + iDeep.ToString();

      		tmpST = dbManager.QueryGeneric(tmpSQL);

              	print(0);

      		// Also replaces the shared subtitle arrays with fresh 100-slot arrays, as LoadSettings
      		// does.
      		globals.srt_subtitles = new string[100];
      		globals.srt_begin = new int[100];
      		globals.srt_end = new int[100];

              	foreach (SimpleDataRow row in tmpST.rows) {
                  		if(iVideo == (int) row["video"])
      				return false;
              	}

      		return true;
      	}

        void Update() {
      	}

        void Start(){
      	}
}
