/*
 * Drives a loading screen that survives a scene change. Start localizes its text, marks the object
 * DontDestroyOnLoad and loads loadLevel asynchronously. For a scene whose name contains "Menu",
 * the coroutine itself refreshes scores, may ask for a review, fires the events and destroys the
 * object. For other scenes the screen stays up until something calls LevelLoaded, which fires
 * EventLevelLoaded and destroys it after 0.3 seconds.
 */
using UnityEngine;
using System;
using System.Collections;

public class Loading : MonoBehaviour {
    public static event Action EventLevelLoaded;
    public static event Action EventLoadingFinished;

    public static Loading instance = null;

    public Color textColor;
    public string textID;
    public CustomTextMesh customText;

    /// <summary>
    /// Static, so it must be set before this component's Start runs; a null value throws at the
    /// first Contains call.
    /// </summary>
    public static string loadLevel;
    public static bool askedForReview = false;
	// Use this for initialization
	void Start () {
        instance = this;
        if (textID != string.Empty && LocalizationManager.singleton) {
            // The text's y scale is multiplied by the aspect ratio before the localized text is
            // set.
            customText.transform.localScale = Vector3.Scale(customText.transform.localScale, new Vector3(1, GameSettings.aspectRatio, 1));
            customText.text = LocalizationManager.singleton.GetText(textID);
        }
        // Without this the loading screen would be destroyed by the LoadLevelAsync it starts.
        DontDestroyOnLoad(gameObject);
        StartCoroutine(LoadLevel());
    }
	
	void OnDestroy () {
        instance = null;
	}
	
    public void LevelLoaded() {
        StartCoroutine(HideLoading());
    }

	
	IEnumerator LoadLevel() {
        if(!GameSettings.fullVersion && ReklamyManaga.instance && !loadLevel.Contains("Menu"))
        {
            ReklamyManaga.instance.ShowInterstitialForLoading();
        }
        // level loading
        yield return new WaitForSeconds(0.25f);
        yield return Application.LoadLevelAsync(loadLevel);
        // Both conditions must hold; with no EventLevelLoaded subscribers a menu load leaves the
        // object alive until LevelLoaded is called.
        if (EventLevelLoaded != null && loadLevel.Contains("Menu")) {
            GameCenterWrapper.instance.RefreshScores();
            AskForReview();
            // reset ads
            if(!GameSettings.fullVersion && ReklamyManaga.instance)
            {
                ReklamyManaga.instance.ResetAds();
            }
            yield return 0;
            if (EventLoadingFinished != null) EventLoadingFinished();
            yield return new WaitForSeconds(0.1f);
            EventLevelLoaded();
            yield return new WaitForSeconds(0.3f);
            Destroy(gameObject);
        }
	}
    IEnumerator HideLoading() {
        yield return 0;
        if (EventLevelLoaded != null) EventLevelLoaded();
        yield return new WaitForSeconds(0.3f);
        Destroy(gameObject);
    }

    private void AskForReview() {
        // The check uses real time since app start, so the prompt needs at least 300 seconds of
        // play.
        bool timeToAsk = Time.realtimeSinceStartup > 300;
        if (timeToAsk && !askedForReview) {
            // The static flag is set even when not in the full version, so each run asks at most
            // once.
            askedForReview = true;
            string title = LocalizationManager.singleton.GetText("ID_SYS_013");
            string text = LocalizationManager.singleton.GetText("ID_SYS_014");
            if(GameSettings.fullVersion)
            {
                EtceteraAndroid.askForReview(1, 72, 72, title, text, false);
            }
        }
    }
}
