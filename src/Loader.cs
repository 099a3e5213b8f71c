using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Persistent boot object that starts the menu scene, shows the loading ad and then removes itself.
/// </summary>
public class Loader : MonoBehaviour {
    public static event Action EventGameLaunched;
    public static event Action EventLoadingFinished;

    public static Loader instance;
    bool resolutionChanged;
    bool loading;
    
    void Awake () {
        // Only the first instance survives scene loads; any later copy is destroyed at once.
        if (instance == null) {
            instance = this;

            resolutionChanged = false;

            DontDestroyOnLoad(gameObject);
            PlayerPrefs.SetInt("TitleScreen", 1);
        } else {
            Destroy(gameObject);
        }
    }
    void Start() {
        string CLK = "GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
        GoogleIAB.init(CLK);
    }
    void OnDestroy() {
        if (instance == this) instance = null;
    }
    public void LaunchMenu() {
        // The scene load is delayed by 0.1 s so LoadMenu starts first and can destroy the
        // preloader and build the font.
        Invoke("LoadScene", 0.1f);

        StartCoroutine(LoadMenu());
    }
    private void LoadScene() {
        Application.backgroundLoadingPriority = ThreadPriority.High;
        Application.LoadLevelAsync(GameSettings.menuSceneName);
        // Set after the async load has started, so LoadMenu's wait loop cannot end before loading
        // begins.
        loading = true;
    }
    IEnumerator LoadMenu() {
        // destroy preloader object
        if (Preloader.instance != null) {
            Destroy(Preloader.instance.gameObject);
        }

        // build font (depend on system language)
        if (LocalizationManager.singleton != null) {
            LocalizationManager.singleton.BuildFont();
        }

        // sends command for login to GameCenter (needed for iOS)
        GameCenterWrapper.instance.login();

        // wait untill menu is loaded
        while (Application.isLoadingLevel || !loading) {
            yield return new WaitForEndOfFrame();
        }

        // deactivate menu and make some frames delay
        GameObject menu_go = MenuManager.instance.gameObject;
        // The menu is kept inactive while the events fire and the ad shows, so its heavy
        // initialisation stays out of view until it is re-enabled.
        menu_go.SetActive(false);
        yield return new WaitForEndOfFrame();
        yield return 0;
        // Order matters: loading-finished fires first, then game-launched after 0.1 s.
        if (EventLoadingFinished != null) EventLoadingFinished();

        yield return new WaitForSeconds(0.1f);
        if (EventGameLaunched != null) EventGameLaunched();

        if(ReklamyManaga.instance && !GameSettings.fullVersion)
        {
            ReklamyManaga.instance.ShowInterstitialForLoading();
        }

        yield return new WaitForSeconds(0.5f);
        // and only now activate menu (menu can be heavy - after activation it should initialize - and we don't want see that)
        menu_go.SetActive(true);
        if (MenuManager.instance) MenuManager.instance.StartMenu();
        yield return new WaitForEndOfFrame();
        // The loader's work is done once the menu has started.
        Destroy(gameObject);
    }
}
