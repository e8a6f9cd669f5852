/*
 * Keeps the settings row in tbl_settings and the view log in tbl_views in step with the shared
 * globals, and periodically reports logged views to a server. Start loads the settings, adding
 * missing columns through MigrateDb if the first read fails, then logs a view and starts the
 * Upload coroutine. Update writes the settings back whenever bSettingsNeedSave is raised, and each
 * LogView also copies the database file to user2.db. Upload asks the server for the last timestamp
 * it holds and posts the newer views as the JSON array built by GetUploadData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleSQL;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.IO;


public class dbUser : MonoBehaviour {

	public SimpleSQLManager dbManager;         

      	/// <summary>
      	/// Joins the first iFavCount favourite ids with colons; for example, 4 and 9 become "4:9",
      	/// and zero favourites give an empty string.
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
	/// Each newer column is added in its own try block, so one failure does not stop the rest. When
	/// a column already exists, the ALTER throws, the exception is printed and the default UPDATE
	/// after it is skipped, so repeated runs keep stored values and only a freshly added column
	/// receives its default.
	/// </summary>
	public void MigrateDb() {
		try {
			 dbManager.QueryGeneric("ALTER TABLE tbl_settings ADD COLUMN timing_start");
			 dbManager.QueryGeneric("update tbl_settings set timing_start = '8.00' ");
		}
		catch(System.Exception e){
			print(e.ToString());
		}

		try {
			 dbManager.QueryGeneric("ALTER TABLE tbl_settings ADD COLUMN timing_end");
			 dbManager.QueryGeneric("update tbl_settings set timing_end = '17.00' ");
		}
		catch(System.Exception e){
			print(e.ToString());
		}

		try {
			 dbManager.QueryGeneric("ALTER TABLE tbl_settings ADD COLUMN timing_mask INTEGER");
			 dbManager.QueryGeneric("update tbl_settings set timing_mask = 31");
		}
		catch(System.Exception e){
			print(e.ToString());
		}

		try {
			 dbManager.QueryGeneric("ALTER TABLE tbl_settings ADD COLUMN notification_sound INTEGER");
			 dbManager.QueryGeneric("update tbl_settings set notification_sound = 1 ");
		}
		catch(System.Exception e){
			print(e.ToString());
		}

		try {
			 dbManager.QueryGeneric("ALTER TABLE tbl_settings ADD COLUMN meeting INTEGER");
			 dbManager.QueryGeneric("update tbl_settings set meeting = 0 ");
		}
		catch(System.Exception e){
			print(e.ToString());
		}
		

	}



        public void MigrateDb2() {
	}
	

        /// <summary>
        /// If the select throws, the columns are added and the select is run once more outside any
        /// catch, so a second failure propagates out of this method. The method then fills globals,
        /// unpacks favourites, ensures a user key, reads PlayerPrefs values and refreshes the
        /// reporting address.
        /// </summary>
        public void LoadSettings(){
      		
      		string sFavourites = "";

              SimpleDataTable tmpST;
              string tmpSQL = "";
      		bool bMigrate = false;

        	Debug.Log("LoadSettings");

              tmpSQL = "select lic, userkey, timing, groups, favourites, owntime1, owntime2, owntime3, owntime4, owntime5, owntime6, owntime7, owntime8, owntimes, firsttime, language, random, volume, pgmstate, randompos, timing_start, timing_end, timing_mask, notification_sound, meeting from tbl_settings";
      		try {
              	tmpST = dbManager.QueryGeneric(tmpSQL);
      		}
        	catch(System.Exception e){
              	print( e.ToString());
      		
      		MigrateDb();
              		tmpST = dbManager.QueryGeneric(tmpSQL);
      		bMigrate = true;
      		}

      		globals.srt_subtitles = new string[100];
      		globals.srt_begin = new int[100];
      		globals.srt_end = new int[100];


              	// With several rows the last one wins; with none, globals keep what they held.
              	foreach(SimpleDataRow row in tmpST.rows){

              		string tmpLic = row["lic"].ToString();
      			if("nolic" != tmpLic)
      				globals.sSettingsLicCode = tmpLic;

              		globals.sSettingsUserCode = row["userkey"].ToString();
              		// The (int) casts unbox, so these columns must come back as boxed int or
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

      			// timing_start and timing_end were added without a type and are read as strings;
      			// the other three new columns are cast to int.
      			globals.sSettingsTimingBegin = row["timing_start"].ToString();
      			globals.sSettingsTimingEnd = row["timing_end"].ToString();
      			globals.iSettingsDayMask = (int) row["timing_mask"];
      			globals.iNotificationSound = (int) row["notification_sound"];
                      		globals.iMeeting = (int) row["meeting"];


              	}

      		// "4:9" resets iFavCount to 0, stores 4 and 9 in slots 0 and 1, and ends with a count
      		// of 2. An empty string keeps the current list, and a non-numeric piece makes
      		// int.Parse throw.
      		if("" != sFavourites){
      			string[] words = sFavourites.Split(':');
      			globals.iFavCount = 0;
      			foreach(string word in words){
      				globals.iFavourites[globals.iFavCount++] = int.Parse(word);
      			}
      		}

      	
      		// An empty or "nokey" user key gets a new globals.GetUniqueID value, which is stored
      		// on the next SaveSettings.
      		if("" == globals.sSettingsUserCode || "nokey" == globals.sSettingsUserCode){
      			globals.sSettingsUserCode = globals.GetUniqueID();
      		}
      		if(bMigrate)
              		MigrateDb2();
                // These three values come from PlayerPrefs, not the database, and default to
                // "---", "-" and 0 when no key is stored.
                globals.sDepartments = PlayerPrefs.GetString("Departments", "---");
        	Debug.Log("Departments:" + globals.sDepartments);
                globals.sDepartment = PlayerPrefs.GetString("Department", "-");
        	Debug.Log("sDepartment:" + globals.sDepartment);
                globals.iPositivePos = PlayerPrefs.GetInt("PositivePos", 0);


      		// Called to fill globals.sReporting; its boolean result is not used here.
      		IsReportingActive();
              	globals.bSettingsNeedLoad = true;

      	
      	}

      	/// <summary>
      	/// Updates every row of tbl_settings from globals. The twelve ? placeholders are bound in
      	/// textual order (lic, userkey, owntime1 to owntime8, timing_start, timing_end), so a new
      	/// placeholder needs its argument inserted at the matching position.
      	/// </summary>
      	public void SaveSettings(){
      		string tmpSQL = "";
      		string sFavStr = FavStringMake();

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

      		tmpSQL = tmpSQL + ", timing_start = ?";
      		tmpSQL = tmpSQL + ", timing_end = ?";
      		tmpSQL = tmpSQL + ", timing_mask = " + globals.iSettingsDayMask.ToString();
      		tmpSQL = tmpSQL + ", notification_sound = " + globals.iNotificationSound.ToString();
      		tmpSQL = tmpSQL + ", meeting = " + globals.iMeeting.ToString();

                	// firsttime is always saved as 0, so the next load reads iFirstTime as 0.
                	tmpSQL = tmpSQL + ", firsttime = 0";
              	dbManager.QueryGeneric(tmpSQL, globals.sSettingsLicCode, globals.sSettingsUserCode,
              		globals.sSettingsOwnTime1, globals.sSettingsOwnTime2, globals.sSettingsOwnTime3, globals.sSettingsOwnTime4,
              		globals.sSettingsOwnTime5, globals.sSettingsOwnTime6, globals.sSettingsOwnTime7, globals.sSettingsOwnTime8,
              		globals.sSettingsTimingBegin.ToString(), globals.sSettingsTimingEnd.ToString());


      	}

      	/// <summary>
      	/// Inserts one view with the current Unix time in seconds and the user key. It then closes
      	/// the connection, copies user.db over any existing user2.db in persistentDataPath, and
      	/// reopens with Initialize(true) so later queries work again.
      	/// </summary>
      	public void LogView(int ivideo, int iStatus){
      		string tmpSQL = "";

              	tmpSQL = "INSERT INTO tbl_views(timestamp, video, status, userkey) VALUES(strftime('%s','now'), " + ivideo.ToString() + ", " + iStatus.ToString() + ", ?)";

              	dbManager.QueryGeneric(tmpSQL, globals.sSettingsUserCode);
              	dbManager.Close();
		File.Copy(Application.persistentDataPath + "/user.db", Application.persistentDataPath + "/user2.db", true);
              	dbManager.Initialize(true);

      	}

      	public void Close(){
              	dbManager.Close();
      	}

      	public void Init() {
              	dbManager.Initialize(true);
      	}

      	/// <summary>
      	/// Counts status 1 views with timestamps strictly between lBegin and lEnd; with bounds 100
      	/// and 200, a view at 100 or at 200 is left out.
      	/// </summary>
      	public int QueryCount(long lBegin, long lEnd) {
              	string tmpSQL = "";
              	int iExCount = 0;


              	tmpSQL = "select count(*) as exCount from tbl_views WHERE timestamp>" + lBegin.ToString() + " AND timestamp<" + lEnd.ToString()
              		+ "  and status=1";



              	SimpleDataTable tmpST = new SimpleDataTable();

              	tmpST = dbManager.QueryGeneric(tmpSQL);

              	foreach (SimpleDataRow row in tmpST.rows) {

                  		iExCount = (int) row["exCount"];

              	}

              	return iExCount;
      	}

      	/// <summary>
      	/// Number of different user keys among status 1 views in the same exclusive window.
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
      	/// Counts the distinct UTC calendar dates of status 1 views in the window, so three views
      	/// on two dates give 2.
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
      	/// Same filter and window as QueryCount, read via the alias excount.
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


      	public void NextViewSet(long lNextView) {
              	string tmpSQL = "";

              	tmpSQL = "UPDATE tbl_settings SET nextview = " + lNextView.ToString();

              	dbManager.QueryGeneric(tmpSQL);

      	}
      	/// <summary>
      	/// False when iVideo appears among the video ids of the latest iDeep status 1 views,
      	/// otherwise true. If the last two views were videos 5 and 2 and iDeep is 2, video 2 gives
      	/// false and video 7 gives true.
      	/// </summary>
      	public bool CheckExHistory(int iVideo, int iDeep){
              	string tmpSQL = "";
      		SimpleDataTable tmpST = new SimpleDataTable();

              	tmpSQL = "select video from tbl_views where status = 1 order by timestamp desc limit " + iDeep.ToString();

      		tmpST = dbManager.QueryGeneric(tmpSQL);
      		globals.srt_subtitles = new string[100];
      		globals.srt_begin = new int[100];
      		globals.srt_end = new int[100];

              	foreach (SimpleDataRow row in tmpST.rows) {
                  		if(iVideo == (int) row["video"])
      				return false;
              	}

      		return true;
      	}


      	/// <summary>
      	/// Saves at most once per frame, and only when a save is flagged, the program state is
      	/// non-zero and saving is not disabled. The flag is cleared only after SaveSettings
      	/// returns, so a save that throws is tried again on the next frame.
      	/// </summary>
      	void Update(){
      		if(globals.bSettingsNeedSave && globals.iProgramState!=0 && !globals.bSaveDisable){
              	SaveSettings();
      		globals.bSettingsNeedSave = false;
      		}
      	}

      	/// <summary>
      	/// Builds a JSON array of all status 1 views after lBegin, oldest first, always writing
      	/// video as 0. Rows at 101 and 105 give {"ts":101,"v":0,"s":1} and {"ts":105,"v":0,"s":1}
      	/// on separate lines between [ and ], and no rows give [ and ] around an empty line.
      	/// </summary>
      	public string GetUploadData(long lBegin){
              	string tmpSQL = "";
      		string tmpData = "";
              	string tmpRow = "";

              	tmpSQL = "select ";
              	tmpSQL = tmpSQL + "timestamp, 0 as video, status ";
              	tmpSQL = tmpSQL + "from tbl_views ";
              	tmpSQL = tmpSQL + "WHERE timestamp>" + lBegin.ToString() + " AND status=1";
              	tmpSQL = tmpSQL + " ORDER BY timestamp";

      		Debug.Log(tmpSQL);

              	SimpleDataTable tmpST = dbManager.QueryGeneric(tmpSQL);

              	foreach(SimpleDataRow row in tmpST.rows){

      			// The comma and newline go before every row except the first, so no trailing
      			// separator appears.
      			if(tmpData != "")
      				tmpData = tmpData + ",\n";
      			
              		tmpRow = "{\"ts\":" + row["timestamp"].ToString()+ ",";
              		tmpRow = tmpRow + "\"v\":" + row["video"].ToString()+ ",";
              		tmpRow = tmpRow + "\"s\":" + row["status"].ToString()+ "}";

              		tmpData = tmpData + tmpRow;                    

              	}
      		
      		tmpData = "[\n" + tmpData + "\n]";

      		return tmpData;

      	}

      	/// <summary>
      	/// Prefers the value globals.GetRegKeyLM returns for reportserver and caches it in
      	/// PlayerPrefs under Reporting; when that value is empty, it falls back to the cached one.
      	/// Returns whether either source gave a non-empty address, which is left in
      	/// globals.sReporting.
      	/// </summary>
      	bool IsReportingActive(){
              	globals.sReporting = globals.GetRegKeyLM("reportserver");
      		if("" != globals.sReporting){
      			PlayerPrefs.SetString("Reporting", globals.sReporting);
      			PlayerPrefs.Save();
      			return true;
              		}
      		globals.sReporting = PlayerPrefs.GetString("Reporting", "");
      		if("" != globals.sReporting){
      			return true;
              		}

      		return false;
      	}

      	/// <summary>
      	/// After a 5 s delay, each pass waits 120 s, checks for a reporting address, fetches the
      	/// last timestamp the server holds, and uploads newer views. Without an address it waits
      	/// another 3600 s. A failed or non-OK first request goes straight back to the 120 s wait,
      	/// and any upload attempt is followed by a 10800 s wait.
      	/// </summary>
      	IEnumerator Upload() {
              	string sendData = "";
              	string sReportURL = "";
      		int iLastview = 0;

      		yield return new WaitForSeconds(5.0f);

      		while(true){

      			yield return new WaitForSeconds(120.0f);

      			if (!IsReportingActive()){
              			yield return new WaitForSeconds(3600.0f);
              			continue;
              		}
                      	string sProduct;
                      	// An empty department is sent as "-", so the last path segment is never
                      	// empty.
                      	if ("" == globals.sDepartment){
                      		sProduct = "-";
                      	}
                      	else{
                      		sProduct = globals.sDepartment;
                      	}
              		
              	// Takes the first 20 characters of the license code, so a shorter code makes
              	// Substring throw.
              	sReportURL = globals.sReporting 
              		+ "/get_ref/" + globals.sSettingsLicCode.Substring(0,20)
              		+ "/" + globals.GetUserKey() 
              		+ "/" + globals.sSettingsUserCode
                              + "/" + sProduct;
      		Debug.Log("lastid:" + sReportURL);
      		UnityWebRequest www = UnityWebRequest.Get(sReportURL );
              	www.timeout = 5;

              	yield return www.SendWebRequest();

              	if (www.isNetworkError || www.isHttpError) {
                  		Debug.Log(www.error);
                  		www.Dispose();
              	}
              	else {
              		sendData = www.downloadHandler.text;
              		www.Dispose();
              		if(sendData.StartsWith("OK")){
              			Debug.Log("LastView succeed:" + sendData);
              			// Skips "OK" plus one more character, so "OK 12345" gives 12345. A reply
              			// of just "OK", or an unparsable rest, leaves iLastview at 0, so every
              			// status 1 view is uploaded.
              			int.TryParse(sendData.Substring(System.Math.Min(3, sendData.Length)), out iLastview);
              			Debug.Log("iLastview:" + iLastview.ToString());
              		}
              		else{
              			Debug.Log("LastView failed!:" + sendData);
              			continue;
              		}


              		sendData = GetUploadData(iLastview);
              		sReportURL = globals.sReporting + "/upload/" + globals.sSettingsUserCode;

              	Debug.Log("reporting server:" + sReportURL);

              		if (sReportURL.Length > 10){

              		WWWForm tmpForm = new WWWForm();
      			tmpForm.AddField( "data", sendData );

                      		www = UnityWebRequest.Post(sReportURL, tmpForm);
              		www.timeout = 5;
                      		yield return www.SendWebRequest();
                      		if (www.isNetworkError || www.isHttpError) {
                          			Debug.Log(www.error);
                      		}
                      		else {
              			sendData = www.downloadHandler.text;
              			if("OK" == sendData){
              				Debug.Log("Form upload complete!:" + sendData);
          					// Success requires a body of exactly "OK"; the epoch from
          					// globals.GetEpoch is then kept under ReportUpload.
          					PlayerPrefs.SetInt("ReportUpload", globals.GetEpoch());
          					PlayerPrefs.Save();
          				}
          				else{
              				Debug.Log("Upload failed!:" + sendData);
          				}
                      		}
                      		www.Dispose();
              		}
                      	yield return new WaitForSeconds(10800.0f);

      			}
      		}
      	}

      	/// <summary>
      	/// LoadSettings runs first because LogView writes the user key it sets. The view is logged
      	/// as video 0 with status 3, which the status 1 queries leave out.
      	/// </summary>
      	void Start () {

              	LoadSettings();
      		LogView(0, 3);
      		StartCoroutine(Upload());
      	}


        /// <summary>
        /// Only iPositivePos is written back to PlayerPrefs on quit; Departments and Department are
        /// only read in this class.
        /// </summary>
        void OnApplicationQuit() {
        	PlayerPrefs.SetInt("PositivePos", globals.iPositivePos);
        	PlayerPrefs.Save();

      	}
}
