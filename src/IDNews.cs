/*
 * Shows a downloadable news board. On enable, with no version known, it hides the board, collider
 * and icon, then, if online, fetches a version number. A changed number starts the downloads of
 * the board texture and the link text. The icon shows when the number beats the one stored under
 * NewsVersion, and DisableIconAnim stores the current number. Failures raise the fail event, and a
 * parse, link or texture failure also resets the version to -1. A loaded texture raises the
 * success event with the version.
 */
using UnityEngine;
using System.Collections;
using System;

public class IDNews : MonoBehaviour 
{
	public Collider _Collider;
	public Renderer _Board;	
	public GameObject _IconNews;
	public string _TextureAdress;
	public string _AndroidTextureAdress;
	public string _iOSNewsVersionAdress;
	public string _AndroidNewsVersionAdress;
	public string _IOSLink;
	public string _AndroidLink;
	public string _TESTNewsVersionAdress;
	public string _TESTTextureAdress;
	public string _TESTIOSLink;
	private bool m_bTextureDownloaded = false;	
	private string m_strIOSRedirect = "www.studio-news.example";
	private string m_strTextureAdress;
	private int m_nNewsVersion = -1;
	
	#region events
	public static event Action<int> EventTextureDownloaded;
	public static event Action EventTextureFailDownloaded;
	#endregion events
	
	void OnEnable()
	{
		// -1 means no version is loaded, so re-enabling after a success doesn't fetch again.
		if(m_nNewsVersion < 0)
		{
			_Board.enabled = false;
			_Collider.enabled = false;
			_IconNews.SetActive(false);
			StartLoading();
		}
	}
	
	public void DisableIconAnim()
	{		
		PlayerPrefs.SetInt("NewsVersion", m_nNewsVersion);
		_IconNews.SetActive(false);
	}
	
	public void OpenNewsPage()
	{		
		// m_strIOSRedirect holds the text returned by DownloadNewsLink once that download
		// succeeds.
		if(m_nNewsVersion!=-1)
		{
			Application.OpenURL(m_strIOSRedirect);
		}
	}
	
	void Awake()
	{
		m_strTextureAdress = _AndroidTextureAdress;
	}
	
	void OnApplicationPause(bool bPause)
	{		
		// On resume, retries until a texture has arrived.
		if( !bPause && !m_bTextureDownloaded )
			StartLoading();
	}
	
	void StartLoading () 
	{	
		if(m_strTextureAdress !=	string.Empty)
		{		
			if( Application.internetReachability != NetworkReachability.NotReachable)
			{
				StartCoroutine( DownloadNewsVersion(/*url*/_AndroidNewsVersionAdress) );			
			}
			else if(EventTextureFailDownloaded != null)
					EventTextureFailDownloaded();
		}
	}
	
	IEnumerator DownloadNewsVersion(string strURL)
	{	
		// The changing query value makes each request URL differ from the previous one.
		strURL = strURL + "?dummy="+Time.time;
		WWW www = new WWW(strURL);
        yield return www;
		
		if (!string.IsNullOrEmpty(www.error))
		{
            print("No text file with version number " + strURL + " Error = " + www.error);
			if(EventTextureFailDownloaded != null)
					EventTextureFailDownloaded();
        }
		else
		{
			try
            {
				// int.Parse throws on text that isn't a whole number, which sends control to the
				// catch below.
				int nDownloadedVersion = int.Parse( www.text );
				if(nDownloadedVersion != m_nNewsVersion)
				{
					// Stored 3 and downloaded 4 show the icon. Stored -1, meaning none yet, stores
					// 4 without showing it. Downloaded 2 shows nothing.
					int prev_version = PlayerPrefs.GetInt("NewsVersion", -1);
					if(prev_version < 0)
						PlayerPrefs.SetInt("NewsVersion", nDownloadedVersion);
					else if(nDownloadedVersion > prev_version)
					{
						_IconNews.SetActive(true);
					}
					
					m_nNewsVersion = nDownloadedVersion;
					// The texture and link downloads run side by side. If either fails it resets
					// the version, so the next StartLoading repeats the whole chain.
					StartCoroutine( DownloadTexture(m_strTextureAdress) );
					StartCoroutine( DownloadNewsLink(_AndroidLink) );					
				}
			}
            catch(Exception ex)
            {
				m_nNewsVersion = -1;
				print("Error = " + ex.Message + "\nNiepoprawna zawartosc pliku txt z " + strURL + " = " + www.text);
				if(EventTextureFailDownloaded != null)
						EventTextureFailDownloaded();
            }
		}
		
		www = null;
		yield return null;
	}
	
	IEnumerator DownloadNewsLink(string strURL)
	{	
		strURL = strURL + "?dummy="+Time.time;
		WWW www = new WWW(strURL);
        yield return www;
		
		if (!string.IsNullOrEmpty(www.error))
		{            
			m_nNewsVersion = -1;
			if(EventTextureFailDownloaded != null)
					EventTextureFailDownloaded();
        }
		else
		{
			m_strIOSRedirect = www.text;
		}
		
		www = null;
		yield return null;
	}
	
	IEnumerator DownloadTexture(string strURL)
	{	
		strURL = strURL + "?dummy="+Time.time;
		WWW www = new WWW(strURL);
        yield return www;
		
		if (!string.IsNullOrEmpty(www.error))
		{            
			m_nNewsVersion = -1;
			print("No texture to download from " + strURL);
			if(EventTextureFailDownloaded != null)
					EventTextureFailDownloaded();
        }
		else
		{
			Texture2D texture = www.texture;				
			_Board.material.SetTexture("_MainTex", texture);
			_Board.enabled = true;
			_Collider.enabled = true;
			// Once this is set, OnApplicationPause stops retrying.
			m_bTextureDownloaded = true;
			
			if(EventTextureDownloaded != null)
					EventTextureDownloaded(m_nNewsVersion);
		}
		
		www = null;
		yield return null;
	}
	
	/// <summary>
	/// Reloads on each return to the main menu. If the version is unchanged, only the version file
	/// is fetched.
	/// </summary>
	void EvExitToMainMenu()
	{
		StartLoading();
	}
	
	void EvBtnBackFromNewsPressed()
	{
		enabled = false;		
	}
	
	void EvBtnNewsPressed()
	{
		OpenNewsPage();
	}
	
	void EvStartAnimKidnapBird()
	{
		StartLoading();
	}
	
	/// <summary>
	/// Inspector context-menu commands that change the version and store it under NewsVersion.
	/// </summary>
	[ContextMenu("Next Version")]
	void NextVersion()
	{
		m_nNewsVersion++;		
		PlayerPrefs.SetInt("NewsVersion", m_nNewsVersion);
	}
	
	[ContextMenu("Reset Version")]
	void ResetVersion()
	{
		m_nNewsVersion = -1;		
		PlayerPrefs.SetInt("NewsVersion", m_nNewsVersion);
	}
}
