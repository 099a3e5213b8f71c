using UnityEngine;

public class ManagersLoader : MonoBehaviour {

    public GameObject[] platformSpecificIOS;
    public GameObject[] platformSpecificAndroid;
    public GameObject platformSpecificDir;

    public bool enableTestFlight;
    public bool enableFlurry;

    public EditorPlatform editorPlatform;

	public static ManagersLoader instance = null;

    void Awake()
    {
        if(instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            instance = this;

            DontDestroyOnLoad( gameObject);
            gameObject.SetActiveRecursively(true);
            LoadPlatformSpecific();
            TestFlightUnity.useTestFlight = enableTestFlight;
            if(enableFlurry)
            {
                FlurryWrapper.startSession("YOUR_FLURRY_API_KEY");
            }
        }
    }

    void OnApplicationPause(bool bPause)
    {
        if(!bPause)
        {
        }
    }

    void LoadPlatformSpecific()
    {
        #if UNITY_EDITOR
        if(editorPlatform == EditorPlatform.IOS)
        {
            foreach(GameObject go in platformSpecificIOS)
            {
                GameObject goInstance = (GameObject)Instantiate(go);
                goInstance.transform.parent = platformSpecificDir.transform;
            }
        }
        else
        {
            foreach(GameObject go in platformSpecificAndroid)
            {
                GameObject goInstance = (GameObject)Instantiate(go);
                goInstance.transform.parent = platformSpecificDir.transform;
            }
        }
        #else
        #if UNITY_ANDROID
        foreach(GameObject go in platformSpecificAndroid)
        {
            GameObject goInstance = (GameObject)Instantiate(go);
            goInstance.transform.parent = platformSpecificDir.transform;
        }
        #endif
        #endif
    }
}
