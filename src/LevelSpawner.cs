/*
 * Loads a level additively on top of the running scene, and owns the objects spawned during play.
 * LoadLevel picks the scene name, either from the custom classic list or from a prefix plus a
 * two-digit number, and starts LoadLevelC. LoadLevelC loads the GUI scene if no menu exists and
 * wires its tagged MenuObjects into GameStatusSingleplayer, loads the level, optionally freezes
 * objects for a tutorial, and fades in with LevelStart as the callback. SpawnObject parents each
 * instance under the spawner and records its particle systems and emitters, which PauseParticles
 * toggles and CleanupLevel forgets when it destroys every child.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Extensions;
public class LevelSpawner : MonoBehaviour {
    public CameraFX cameraFX;
    public GameObject trashCan;
    /// <summary>
    /// Set in Awake; the latest spawner to wake replaces any earlier one.
    /// </summary>
    public static LevelSpawner instance = null;
    private List<ParticleSystem> particleSystems;
    private List<ParticleEmitter> particleEmitters;
    /// <summary>
    /// Resetting position, rotation and scale to identity makes a spawned child's world pose match
    /// its local pose under the spawner.
    /// </summary>
    void Awake () {
        instance = this;
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        particleSystems = new List<ParticleSystem>();
        particleEmitters = new List<ParticleEmitter>();
    }
    void Start () {
        // A scene without a "cameraFX"-tagged object makes cameraFX_go null and the next line
        // throws.
        GameObject cameraFX_go = GameObject.FindGameObjectWithTag("cameraFX");
        cameraFX = cameraFX_go.GetComponent<CameraFX>();
        LoadLevel();
    }
    public void LoadLevel()
    {
        // let's calculate world index, level index and level name
        int currentWorld = GameSettings.instance.selectedWorld + 1;
        int currentLevel = GameSettings.instance.selectedLevel + 1;
        if (currentWorld < 1) currentWorld = 1;
        // The counter grows on each classic load while the multiplier is 9; achievements fire only
        // on exactly 10 and 15, so a count past a threshold never reports again.
        if (GameStatusSingleplayer.gameMode == GameMode.Classic && GameStatusSingleplayer.instance.newScoreMultiplier == 9) {
            GameStatusSingleplayer.instance.endlessMaxMultiplierLevels++;
            if (GameStatusSingleplayer.instance.endlessMaxMultiplierLevels == 10) Achievements.instance.reportAchievement("EM2");
            else if (GameStatusSingleplayer.instance.endlessMaxMultiplierLevels == 15) Achievements.instance.reportAchievement("EM3");
        }
        // calculate level name to load
        string levelName;
        if (GameStatusSingleplayer.gameMode == GameMode.Classic && GameSettings.instance.customClassicLevels) {
            // if classic levels are custom - we need to get one from custom array
            string[] customLevels = GameSettings.instance.GetCustomClassicLevels();
            int i = currentLevel - 1;
            // Any index past the end restarts at entry 0 instead of wrapping by modulo; e.g. level
            // 7 with 5 custom levels loads entry 0.
            if (i >= customLevels.Length) i = 0;
            levelName = customLevels[i];
        } else {
            // if this is not classic level or they are not custom - let's just load them 
            // in expected order from folder
            string currentLevelNamePrefix = GameSettings.instance.GetLevelNamePrefix(GameSettings.instance.selectedWorld);
            // The level number is zero-padded to two digits, e.g. prefix P with level 3 gives
            // "P_03".
            levelName = string.Format("{0}_{1:d2}", currentLevelNamePrefix, currentLevel);
        }
        if(!GameSettings.fullVersion && ReklamyManaga.instance)
        {
            ReklamyManaga.instance.LevelStarted();
        }
        // Started by method name with the level name as its single argument.
        StartCoroutine("LoadLevelC", levelName);
    }
    IEnumerator LoadLevelC(string level_name) {        
        if (MenuManager.instance == null) {
            yield return Application.LoadLevelAdditiveAsync("GUI");
            // One frame after the GUI scene finishes loading, MenuManager.instance is read with no
            // null check, so the GUI scene must set it by then.
            yield return 0;
            // get menu objects
            MenuObject[] menuObjects = MenuManager.instance.gameObject.GetComponentsInChildren<MenuObject>();
            // get texts meshes
            foreach (MenuObject obj in menuObjects) {
                // Each MenuObject fills at most one slot by tag; untagged ones are ignored, and a
                // later object with the same tag overwrites the earlier one.
                if (obj.CompareTag("success"))
                    GameStatusSingleplayer.instance.guiSuccess = obj;
                else if (obj.CompareTag("failed"))
                    GameStatusSingleplayer.instance.guiFailed = obj;
                else if (obj.CompareTag("classic"))
                    GameStatusSingleplayer.instance.guiClassic = obj;
                else if (obj.CompareTag("tutorial"))
                    GameStatusSingleplayer.instance.guiTutorial = obj;
            }
            GameStatusSingleplayer.instance.scoreText = MenuManager.instance.scoreText;
            GameStatusSingleplayer.instance.scoreTextGlow = MenuManager.instance.scoreTextGlow;
        } else {
            yield return 0;
        }
        if (LightManager.instance) {
            if (GameStatusSingleplayer.gameMode == GameMode.Classic) {
                // Classic mode picks the light animation by endless level, other modes by the
                // selected level index.
                LightManager.instance.LoadLightAnim(GameStatusSingleplayer.endlessLevel);
            } else {
                LightManager.instance.LoadLightAnim(GameSettings.instance.selectedLevel);
            }
        }
        yield return Application.LoadLevelAdditiveAsync(level_name);
        yield return 0;
        // show tutorial (LevelStart shows it in the levels mode only)
        if (GameStatusSingleplayer.gameMode == GameMode.Normal &&
            GameSettings.instance.enableTutorials &&
            GameStatusSingleplayer.instance.levelConfig.showTurorial) {
            CameraControl.instance.StartBlur();
            // Objects are frozen after the level scene is in, because the tutorial check reads
            // levelConfig from the loaded level.
            GameStatusSingleplayer.instance.FreezeObjects();
            yield return 0;
        }
        if(Loading.instance != null)
            Loading.instance.LevelLoaded();
        // The fade finishes by calling LevelStart, so gameplay begins only after the screen is
        // visible.
        cameraFX.FadeIn_Color(new Callback(GameStatusSingleplayer.instance.LevelStart), Color.black);
        yield return 0;
    }
    public void CleanupLevel() {
        // destroy level
        GameObject myLevel = GameObject.Find("Level");
        // Destroy is deferred to the end of the frame, so the "Level" object still exists for the
        // rest of this call.
        Destroy(myLevel);

        particleSystems.Clear();
        particleEmitters.Clear();
        // Children are deactivated first so they stop running this frame, even though Destroy
        // removes them only at the end of the frame.
        gameObject.ActivateRecursively(false);
        // delete all temp objects
        foreach (Transform child in transform) {
            if (child.gameObject) {
                Destroy(child.gameObject);
            }
        }
        // Only the spawner itself is reactivated; its children are already queued for destruction.
        gameObject.active = true;
    }
    public GameObject SpawnObject(GameObject prefab) {
        GameObject go = (GameObject)GameObject.Instantiate(prefab);
        go.transform.parent = transform;
        // Entries are only ever added here, so the lists grow with every spawn until CleanupLevel
        // clears them.
        UpdateParticleList(go);
        return go;
    }
    public GameObject SpawnObject(GameObject prefab, Vector3 pos, Quaternion rot) {
        GameObject go = (GameObject)GameObject.Instantiate(prefab, pos, rot);
        go.transform.parent = transform;
        UpdateParticleList(go);
        return go;
    }
    private void UpdateParticleList(GameObject go) {
        // first we need to get particle systems in this object and also in its childrens
        ParticleSystem[] systems = go.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem system in systems) {
            particleSystems.Add(system);
        }
        ParticleEmitter[] emitters = go.GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter emitter in emitters) {
            particleEmitters.Add(emitter);
        }
    }
    public void PauseParticles(bool pause) {
        foreach (ParticleSystem particle in particleSystems) {
            // A destroyed system compares equal to null in Unity, so entries destroyed after
            // spawning are skipped.
            if (particle) {
                if (pause) particle.Pause();
                else particle.Play();
            }
        }
        foreach (ParticleEmitter emitter in particleEmitters) {
            if (emitter) {
                // Emitters have no pause, so disabling them only stops new emission while existing
                // particles keep moving.
                emitter.enabled = !pause;
            }
        }
    }
}
