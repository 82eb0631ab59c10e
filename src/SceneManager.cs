/*
 * Builds and tears down the playable scene from a list of SceneConfig entries set in the
 * Inspector, indexed by scene id at Awake. CreateScene instantiates the selected scene and its
 * hand prefab and starts that scene's music; ClearScene stops props, mosquitoes and music and
 * destroys the hand. Unlock queries walk the id range found at Awake against LocalDataManager's
 * scenery flags and the lifetime kill total. Slow motion and game over are forwarded to the
 * scene's SceneController and the main camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : HESingleton<SceneManager>
{
    [SerializeField]
    private List<SceneConfig> m_SceneConfig;
    public Dictionary<int, SceneConfig> SceneListConfig { get { return this.m_AfterFormatSceneConfig; } }

    private Dictionary<int, SceneConfig> m_AfterFormatSceneConfig;

    private AudioClip[] m_BackgroundMusic;

    private GameObject m_Scene;

    private GameObject m_CurHandObj;
    public GameObject CurHand { get { return this.m_CurHandObj; } }

    private AudioSource m_AudioSouce;

    private int m_MinSceneId;
    private int m_MaxSceneId;


    // Use this for initialization
    void Awake()
    {
        this.m_AudioSouce = this.gameObject.GetComponent<AudioSource>();

        this.m_AfterFormatSceneConfig = new Dictionary<int, SceneConfig>();
        // Runs in Awake and calls LocalDataManager.Instance, so that instance must be set first; a
        // repeated SceneId makes Dictionary.Add throw.
        foreach (SceneConfig config in this.m_SceneConfig)
        {
            int sceneId = config.SceneId;
            this.m_AfterFormatSceneConfig.Add(sceneId, config);
            // Scenes that need no kills are unlocked as soon as they load.
            if (config.UnlockKillNum == 0){
                LocalDataManager.Instance.UnlockScenery(sceneId);
            }
            
            // Zero serves as "not set yet", so the first config sets both bounds; e.g. ids 3, 1, 5
            // give min 1 and max 5.
            this.m_MinSceneId = this.m_MinSceneId == 0 || this.m_MinSceneId > sceneId ? sceneId : this.m_MinSceneId;
            this.m_MaxSceneId = this.m_MaxSceneId == 0 || this.m_MaxSceneId < sceneId ? sceneId : this.m_MaxSceneId;
        }
    }

    public List<int> GetCurrentCanUnlockThemeId()
    {
        List<int> unlockThemeIds = new List<int>();

        int nowKillNum = LocalDataManager.Instance.GetTotalKillNum();
        // Every id from min to max that is still locked must be configured, since GetSceneConfig
        // indexes the dictionary directly.
        for (int sceneId = this.m_MinSceneId; sceneId <= this.m_MaxSceneId; ++sceneId){
            if (LocalDataManager.Instance.IsSceneryUnlock(sceneId)){
                continue;
            }

            SceneConfig sceneConfig = this.GetSceneConfig(sceneId);
            int needKillNum = sceneConfig.UnlockKillNum;

            // Only locked scenes whose kill requirement the lifetime total already meets are
            // returned.
            if (nowKillNum < needKillNum){
                continue;
            }

            unlockThemeIds.Add(sceneId);
        }
        return unlockThemeIds;
    } 

    public void CreateScene()
    {
        int sceneId = LocalDataManager.Instance.GetSelectedSceneryId();
        // An unconfigured selection logs and leaves the current scene untouched.
        if (!this.m_AfterFormatSceneConfig.ContainsKey(sceneId))
        {
            Debug.LogError("sceneId is not exist....");
            return;
        }

        if (this.m_Scene != null)
        {
            UnityEngine.Object.Destroy(this.m_Scene);
        }

        SceneConfig sceneConfig = this.m_AfterFormatSceneConfig[sceneId];

        GameObject scenePrefab = sceneConfig.ScenePrefab;
        this.m_Scene = Instantiate(scenePrefab, scenePrefab.transform.position, Quaternion.identity) as GameObject;
        // The timestamp prefix gives each instance a distinct name.
        this.m_Scene.name = HEUtils.GetTimeStamp().ToString() + "-" + scenePrefab.name;
        // worldPositionStays false keeps the prefab's local transform under this object.
        this.m_Scene.transform.SetParent(this.gameObject.transform, false);

        GameObject handPrefab = sceneConfig.HandPrefab;
        // The hand is not parented; the previous one is destroyed by ClearScene, which StartGame
        // calls before CreateScene.
        this.CreateHand(handPrefab);

        this.m_BackgroundMusic = sceneConfig.BackgroundMusic;
        this.PlayBackgroundMusic();
    }

    public void PlayBackgroundMusic(){
        int themeId = LocalDataManager.Instance.GetSelectedSceneryId();
        // Scene 1 loops its first clip; other scenes play random clips with gaps, the first
        // starting 3 to 5 seconds later.
        if ( themeId == 1)
        {
            this.m_AudioSouce.loop = true;
            this.m_AudioSouce.clip = this.m_BackgroundMusic[0];
            this.m_AudioSouce.Play();
        }
        else{
            this.m_AudioSouce.loop = false;
            this.Invoke("RandPlayBackgroundMusic", UnityEngine.Random.Range(3f, 5f));
        }
    }

    public void StopPlayBackgroundMusic(){
        if (this.IsInvoking("RandPlayBackgroundMusic")){
            this.CancelInvoke("RandPlayBackgroundMusic");
        }
        this.m_AudioSouce.Stop();
    }

    private void RandPlayBackgroundMusic(){
        if (this.m_BackgroundMusic == null || this.m_BackgroundMusic.Length == 0){
            return;
        }

        // Random.Range with ints excludes the maximum, so the index covers every clip and the gap
        // adds 3 or 4 seconds; e.g. a 120 s clip schedules the next pick 123 or 124 s later.
        AudioClip music = this.m_BackgroundMusic[UnityEngine.Random.Range(0, this.m_BackgroundMusic.Length)];
        float musicLeftDur = music.length;
        
        float randDelayInvokeTime = musicLeftDur + UnityEngine.Random.Range(3, 5);
        
        this.m_AudioSouce.clip = music;
        this.m_AudioSouce.Play();
        // Each call schedules the next, forming a chain that ends when StopPlayBackgroundMusic or
        // ClearScene cancels it or the clip list is null or empty.
        this.Invoke("RandPlayBackgroundMusic", randDelayInvokeTime);   
    }

    private GameObject CreateHand(GameObject prefab)
    {
        this.m_CurHandObj = (GameObject)Instantiate(prefab);
        return this.m_CurHandObj;
    }

    public void ClearScene()
    {
        MosquitoGenerator.Instance.ClearMosquito();
        PropGenerator.Instance.ClearProp();
        PropGenerator.Instance.ClearAllTips();
        PropGenerator.Instance.StopGenerateProp();

        // Cleared, and a pending Invoke cancelled, so the old theme's music chain ends here.
        this.m_BackgroundMusic = null;
        this.CancelInvoke("RandPlayBackgroundMusic");
        if (this.m_AudioSouce.isPlaying)
        {
            this.m_AudioSouce.Stop();
        }

        if (this.m_CurHandObj != null)
        {
            UnityEngine.Object.Destroy(this.m_CurHandObj);
        }
    }

    public void UnlockScene(int sceneId)
    {
        if (!this.SceneExist(sceneId))
        {
            Debug.LogError("scene is not exist...");
            return;
        }

        if (LocalDataManager.Instance.IsSceneryUnlock(sceneId))
        {
            Debug.LogError("scene is unlocked already...");
            return;
        }

        LocalDataManager.Instance.UnlockScenery(sceneId);
    }

    private bool SceneExist(int sceneId)
    {
        return this.m_AfterFormatSceneConfig.ContainsKey(sceneId);
    }

    public int GetNextCanUnlockSceneId(){
        // Returns the lowest locked id in range, or 0 when every id from min to max is unlocked.
        for (int sceneId = this.m_MinSceneId; sceneId <= this.m_MaxSceneId; ++sceneId){
            if (LocalDataManager.Instance.IsSceneryUnlock(sceneId)){
                continue;
            }
            return sceneId;
        }
        return 0;
    }

    public int UnlockNextThemeNum(){
        int showNum = 0;
        foreach (SceneConfig config in this.m_SceneConfig){
            int sceneId = config.SceneId;
            if (LocalDataManager.Instance.IsSceneryUnlock(sceneId)){
                continue;
            }

            int needKillNum = config.UnlockKillNum;
            // Zero means "nothing yet", so the first locked scene sets the value and later ones
            // replace it only when their requirement is smaller; 0 is returned when every
            // configured scene is unlocked.
            showNum = showNum == 0 || showNum > needKillNum ? needKillNum : showNum;
        }
        return showNum;
    }

    public void HideHands(){
        this.m_CurHandObj.SetActive(false);
    } 

    public void ShowHands(){
        this.m_CurHandObj.SetActive(true);
        // Reactivating also resets the hand controller so it starts fresh after fever.
        this.m_CurHandObj.GetComponent<HandsContoller>().Reset();
    }

    public void StartSlowMotion()
    {
        // One fifth of normal speed, restored to 1 by StopSlowMotion.
        Time.timeScale = 0.2f;
        this.m_Scene.GetComponent<SceneController>().StartSlowMotion();
        Camera.main.GetComponent<CameraController>().StartFollow();
    }

    public void StopSlowMotion()
    {
        Time.timeScale = 1.0f;
        this.m_Scene.GetComponent<SceneController>().StopSlowMotion();
        Camera.main.GetComponent<CameraController>().StopFollow();
    }

    public void GameOver(){
        this.m_Scene.GetComponent<SceneController>().GameOver();
    }

    public SceneConfig GetSceneConfig(int sceneId){
        return m_AfterFormatSceneConfig[sceneId];
    }


}

[Serializable]
public class SceneConfig
{
    [SerializeField]
    private int m_SceneId;
    public int SceneId { get { return this.m_SceneId; } }

    [SerializeField]
    private GameObject m_HandPrefab;
    public GameObject HandPrefab { get { return this.m_HandPrefab; } }

    [SerializeField]
    private GameObject m_ScenePrefab;
    public GameObject ScenePrefab { get { return this.m_ScenePrefab; } }

    [SerializeField]
    private Sprite m_TapeImg;
    public Sprite TapeImg { get { return this.m_TapeImg; } }

    [SerializeField]
    private int m_UnlockKillNum;
    public int UnlockKillNum { get { return this.m_UnlockKillNum; } }

    [SerializeField]
    private AudioClip[] m_BackgoundMusic;
    public AudioClip[] BackgroundMusic { get { return this.m_BackgoundMusic; } }
}
