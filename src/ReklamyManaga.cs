using UnityEngine;

/// <summary>
/// Ad manager: a banner and interstitials (at start, on loading, in the menu and every few levels).
/// No ads show in the full version.
/// </summary>
public class ReklamyManaga : MonoBehaviour
{
	public static ReklamyManaga instance;
	public static bool adLoaded;

	const int levelsPerInterstitial = 3;
	public bool adsDisabled;
	public bool isInterstitialVisible;
	public int adsReceived;
	private int levelsStarted;

	void Awake()
	{
		if (instance)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		AdNetwork.interstitialLoadedEvent += EvInterstitialLoaded;
		AdNetwork.interstitialVisibleEvent += EvInterstitialVisible;
	}

	void Start()
	{
		InitializeAds();
	}

	void OnDestroy()
	{
		if (instance != this)
			return;
		instance = null;
		AdNetwork.interstitialLoadedEvent -= EvInterstitialLoaded;
		AdNetwork.interstitialVisibleEvent -= EvInterstitialVisible;
	}

	public bool AdsAllowed()
	{
		return !GameSettings.fullVersion && !adsDisabled;
	}

	public void InitializeAds()
	{
		if (AdsAllowed() && !adLoaded)
			AdNetwork.requestInterstitial();
	}

	void EvInterstitialLoaded()
	{
		adLoaded = true;
		adsReceived++;
	}

	// Once one closes, the next is asked for, so the next place has one to show.
	void EvInterstitialVisible(bool visible)
	{
		isInterstitialVisible = visible;
		if (!visible)
			InitializeAds();
	}

	void ShowInterstitial(string place)
	{
		if (AdsAllowed() && adLoaded)
		{
			adLoaded = false;
			AdNetwork.showInterstitial(place);
		}
	}

	public void ShowInterstitialForLoading() { ShowInterstitial("loading"); }
	public void ShowInterstitialForMenu() { ShowInterstitial("menu"); }

	public void ShowInterstitialForLevels()
	{
		if (levelsStarted >= levelsPerInterstitial)
		{
			levelsStarted = 0;
			ShowInterstitial("levels");
		}
	}

	public void LevelStarted()
	{
		levelsStarted++;
	}

	public void ResetAds()
	{
		levelsStarted = 0;
		InitializeAds();
	}

	public void HideBanner(bool hide)
	{
		AdNetwork.showBanner(!hide && AdsAllowed());
	}

	public void RefreshBanner()
	{
		if (AdsAllowed())
			AdNetwork.showBanner(true);
	}

	/// <summary>
	/// Banner height as a share of the screen height (50 dp).
	/// </summary>
	public float GetBannerHeight()
	{
		return 50f * Screen.dpi / 160f / Screen.height;
	}
}
