/*
 * Uses the GUI pass to check for the main expansion file on Android. If the file is there, it
 * opens the menu at once. If not, it starts the Google Play fetch and polls every half second
 * until the path appears, loads the file through WWW, and then opens the menu. Escape quits once a
 * download has begun.
 */
using UnityEngine;
using System.Collections;

public class DownloadObb : MonoBehaviour {

	private string expPath;
	private string logtxt;
	private bool alreadyLogged;
	private bool downloadStarted;
	private bool m_bStartedDowlnloading = false;
		
	public GUISkin mySkin;
	
	void Update(){
		if(m_bStartedDowlnloading && Input.GetKey(KeyCode.Escape)){
			Application.Quit();
		}
	}
	
	void OnGUI() {
						
				GUI.skin = mySkin;
		
				if (!GooglePlayDownloader.RunningOnAndroid()) {
						GUI.Label(new Rect(10, 10, Screen.width-10, 20), "Use GooglePlayDownloader only on Android device!");
						return;
				}
				
				expPath = GooglePlayDownloader.GetExpansionFilePath();
				if (expPath == null) {
						GUI.Label(new Rect(10, 10, Screen.width-10, 20), "External storage is not available!");
						return;
				} else {
						string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
						string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
						
						// OnGUI runs several times per frame, so this flag limits the found-file
						// launch to one coroutine.
						if(!alreadyLogged){
							alreadyLogged = true;
							if(mainPath != null)
								StartCoroutine(LoadLevel(true));
						}
															
						// The flag makes the fetch and the polling coroutine start only once,
						// though this check repeats on every GUI call.
						if(mainPath == null && !m_bStartedDowlnloading){
							m_bStartedDowlnloading = true;
							print("Start Downloading !!!!!!!!!!");
							GooglePlayDownloader.FetchOBB();
							StartCoroutine(LoadLevel(false));
						}					     	
				}
			
		}
		
	protected IEnumerator LoadLevel(bool bFileExist)
	{
		if(bFileExist){
			Loader.instance.LaunchMenu();
		} else {
			print("Expansion file not found.");
			string mainPath = string.Empty;	
			// Polls until the path is non-null, using the expPath last read in OnGUI.
			do {
				yield return new WaitForSeconds(0.5f);
				mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				print("waiting mainPath " + mainPath);
			} while(mainPath == null);
			
			if(!downloadStarted){
				downloadStarted = true;
				string uri = "file://" + mainPath;
				print("downloading " + uri);
	
				// Version 0 is passed; an error is printed and the menu opens all the same, as it
				// does at a start that finds the file.
				WWW www = WWW.LoadFromCacheOrDownload (uri, 0);
	
				yield return www;
		
				if (www.error != null) {
						print("wwww error " + www.error);
				}
				www.Dispose();
				Loader.instance.LaunchMenu();
			}
		}
	}	
}
