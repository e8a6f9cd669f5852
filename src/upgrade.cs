/*
 * Checks once, after a delay, whether the server lists a newer application version and shows an
 * update icon if so. Start launches that check only outside standalone mode, and Update keeps the
 * icon label translated.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Networking;

public class upgrade : MonoBehaviour
{
	public GameObject goUpdateIcon;
	public Text txtUpgradeLabel;
	int iPrevLanguage;
	string sUrlTarget="";

	IEnumerator doVersioCherck()
	{      
		string sVersionServer="";
		string sOs="macos";
 
		yield return new WaitForSeconds(5);

		// Yielding null here only waits one frame; the routine goes on either way.
		if(globals.bStandalone)
		{
			yield return null;
		}
		yield return new WaitForSeconds(120);
 
		string sUrlVersionCheck="https://updates.example/latest/"+sOs+".txt";

		Debug.Log(sUrlVersionCheck);
		UnityWebRequest www=UnityWebRequest.Get(sUrlVersionCheck);
		www.timeout=5;
		yield return www.Send();
 
		if(www.isNetworkError || www.isHttpError) 
		{
			Debug.Log(www.error);
			www.Dispose();
		}
		else
		{
			sVersionServer=www.downloadHandler.text;
			www.Dispose();
			Debug.Log(sVersionServer);
			// Show results as text
			string[] a1=sVersionServer.Split(' ');
			// Expects exactly a version and a download target separated by one space.
			if (2!=a1.Length)
			{
				Debug.Log("Invalid reponse");
				yield break;
			}
			if(2!=a1.Length)
			{
				Debug.Log("Invalid response format:"+sVersionServer);
				yield break;
			}
			string sVersionRemote=a1[0];
			sUrlTarget=a1[1];
			string[] av1=sVersionRemote.Split('.');
			string[] av2=Application.version.Split('.');
			// Compares major, then minor, then patch as integers, so both versions need three
			// numeric parts. Remote 2.1.0 against local 2.0.9 has equal majors and minor 1 > 0, so
			// the icon shows.
			if (int.Parse(av1[0])>int.Parse(av2[0]))
			{
				goUpdateIcon.SetActive(true);
			}
			else if (int.Parse(av1[0])==int.Parse(av2[0]) && int.Parse(av1[1])>int.Parse(av2[1]))
			{
				goUpdateIcon.SetActive(true);
			}
			else if(int.Parse(av1[0])==int.Parse(av2[0]) && int.Parse(av1[1])==int.Parse(av2[1]) && int.Parse(av1[2])>int.Parse(av2[2]))
			{   
				goUpdateIcon.SetActive(true);
			}
		}
	}

	public void updateClick()
	{
		// Empty until a valid response arrives. The opened address comes from the _URL_DOWNLOAD
		// translation, not from sUrlTarget.
		if(""==sUrlTarget)
		{
			return;
		}
		Application.OpenURL("https://"+parser.Txt("_URL_DOWNLOAD"));
	}
	void Start ()
    {
    	if(!globals.bStandalone)
    	{
		 	StartCoroutine(doVersioCherck());
		}
	}

    void Update()
    {
		if(iPrevLanguage==globals.iSettingsLanguage)
		{
			return;
		}
		iPrevLanguage=globals.iSettingsLanguage;
		txtUpgradeLabel.text=parser.Txt("_UPGRADE_AVAILABLE");
	}	
}
