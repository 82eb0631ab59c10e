/*
 * Persists player progress in ObscuredPrefs under fixed key strings: best score, gold, purchase
 * flag, play and fever counters, kill total, scenery unlocks and selection, prop levels and the
 * free-gift cooldown. Best score, gold and the purchase flag are also cached in obscured fields
 * for fast reads. Most setters write the value and then restart a one-second countdown that Update
 * runs down, so a burst of writes is flushed with a single ObscuredPrefs.Save. On first launch for
 * the current data version, Awake wipes every stored key and writes defaults.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class LocalDataManager : MonoBehaviour
{
    /// <summary>
    /// Combined with DataVersionKey to form the version flag key; changing this number makes that
    /// key new, so the next launch wipes all saved data.
    /// </summary>
    private static int DataVersion = 1;
    private static string DataVersionKey = "oH3av7Ep";

    private static string FreeGiftTimeKey = "WZrm6nWM";

    private static string LastGetFreeGiftTimeKey = "gtUW82iO";
    
    private static string GetFreeGiftTotalTimes = "wE345pJ7";

    private static string TodayGetFreeGiftTimes = "ds$54dfd";

    private static string GoldKey = "XYGh7cAM";

    private static string BestScoreKey = "4WCjwQQ5";

    private static string SelectedSceneryKey = "2m5tWACk";

    private static string TotalKillMosquitoNum = "1d87sJ9o";

    private static string PurchasedKey = "9hHqbXrL";

    private static string PlayGameTimes = "12wDs8*s";

    private static string EnterFeverTimes = "cOms&*ds";

    private static string GeneratedPropAlready = "psdj*302";

    /// <summary>
    /// Seconds to wait before saving; each write restarts the wait, so the save happens once writes
    /// have gone quiet for this long.
    /// </summary>
    private static float SaveDataTime = 1f;

    public static LocalDataManager Instance;

    private  ObscuredFloat m_BestScore;
    public float BestScore { get { return this.m_BestScore; } }

    private ObscuredFloat m_CurGold;

    public float CurGold { get { return this.m_CurGold; } }

    private ObscuredBool m_IsPurchased;

    public bool IsPurchased { 
        get { return this.m_IsPurchased; } 
        set { 
            // Writes only on a real change, so setting the same value does not arm a save.
            if (this.m_IsPurchased != value){
                this.m_IsPurchased = value;
                ObscuredPrefs.SetBool(PurchasedKey, this.m_IsPurchased);
                this.m_saveDataTime = LocalDataManager.SaveDataTime;
            } 
        } 
    }

    /// <summary>
    /// Countdown to the next ObscuredPrefs.Save; any negative value, -999 here, means no save is
    /// pending.
    /// </summary>
    private float m_saveDataTime;

    void Awake()
    {
        // A second instance logs and returns without loading anything; Instance keeps pointing at
        // the first.
        if(LocalDataManager.Instance != null){
            Debug.LogError("More than one LocalDataManager found in the scene");
            return;
        }

        LocalDataManager.Instance = this;
        this.m_saveDataTime = -999;

        // The flag is absent on first install or after DataVersion changes, so everything is reset
        // to defaults.
        if (!ObscuredPrefs.GetBool(DataVersionKey + DataVersion, false)){
            ObscuredPrefs.DeleteAll();

            // set default value
            for (var sceneId = 0; sceneId <= 32; ++sceneId){
                ObscuredPrefs.SetBool(String.Format("{0:D3}", sceneId), false);
            }

            ObscuredPrefs.SetBool(DataVersionKey + DataVersion, true);

            long curTime = DateTimeUtils.GetTimeStamp();
            this.SetFreeGiftTime(curTime);
            this.SetGetFreeGiftTotalTimes(0);
            this.SetLastGetFreeGiftTime(curTime);
            this.SetTodayGetFreeGiftTimes(0);
            this.SetGoldCount(0.0f);
            // SetBestScore and SetGoldCount also fill the cached fields, which the else branch
            // loads from storage instead.
            this.SetBestScore(0.0f);
            this.UnlockScenery(0);

            this.m_IsPurchased = false;
        }
        else{
            this.m_BestScore = this.GetBestScore();
            this.m_CurGold = this.GetGoldCount();
            this.m_IsPurchased = ObscuredPrefs.GetBool(PurchasedKey, false);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        // Time.deltaTime is subtracted each frame; e.g. a write at t=0 followed by another at
        // t=0.7 saves near t=1.7.
        if (this.m_saveDataTime > 0.0f)
        {
            this.m_saveDataTime -= Time.deltaTime;
            if (this.m_saveDataTime <= 0.0f){
                this.m_saveDataTime = -999;
                ObscuredPrefs.Save();
            }
        }
    }

    public int GetPlayGameTimes(){
        return ObscuredPrefs.GetInt(LocalDataManager.PlayGameTimes, 0);
    }

    public int SetPlayGameTimes(int times){
        ObscuredPrefs.SetInt(LocalDataManager.PlayGameTimes, times);
        this.m_saveDataTime = SaveDataTime;
        return times;
    }

    public int AddPlayGameTimes(){
        return SetPlayGameTimes(GetPlayGameTimes() + 1);
    }

    public int GetEnterFeverTimes(){
        return ObscuredPrefs.GetInt(LocalDataManager.EnterFeverTimes, 0);
    }

    public int SetEnterFeverTimes(int times){
        ObscuredPrefs.SetInt(LocalDataManager.EnterFeverTimes, times);
        this.m_saveDataTime = SaveDataTime;
        return times;
    }

    public int AddEnterFeverTimes(){
        return SetEnterFeverTimes(GetEnterFeverTimes() + 1);
    }

    public bool GeneratedProp(){
        return ObscuredPrefs.GetBool(LocalDataManager.GeneratedPropAlready, false);
    }

    /// <summary>
    /// Unlike most setters here, this does not restart the save countdown.
    /// </summary>
    public void SetGeneratedProp(bool already){
        ObscuredPrefs.SetBool(LocalDataManager.GeneratedPropAlready, already);
    }

    public int GetTotalKillNum(){
        return ObscuredPrefs.GetInt(LocalDataManager.TotalKillMosquitoNum, 0);
    }

    public void SetTotalKillNum(int num){
        ObscuredPrefs.SetInt(LocalDataManager.TotalKillMosquitoNum, num);
        this.m_saveDataTime = SaveDataTime;
    }

    public void AddKillNum(int num){
        this.SetTotalKillNum(this.GetTotalKillNum() + num);
    }

    public long GetFreeGiftTime(){
        // Remaining cooldown: stored end timestamp minus now, clamped so an elapsed cooldown reads
        // as 0.
        long leftTime = ObscuredPrefs.GetLong(LocalDataManager.FreeGiftTimeKey, 0L) - DateTimeUtils.GetTimeStamp();
        return leftTime < 0 ? 0 : leftTime;
    }

    private long GetTodayGetFreeGiftTimes(){
        return ObscuredPrefs.GetLong(LocalDataManager.TodayGetFreeGiftTimes, 0);
    }
    private long SetTodayGetFreeGiftTimes(long times){
        ObscuredPrefs.SetLong(LocalDataManager.TodayGetFreeGiftTimes, times);
        this.m_saveDataTime = SaveDataTime;
        return times;
    }

    private long AddTodayGetFreeGiftTimes(){
        long times = this.GetTodayGetFreeGiftTimes();
        return SetTodayGetFreeGiftTimes(times + 1);
    }

    private void SetFreeGiftTime(long time){
        ObscuredPrefs.SetLong(LocalDataManager.FreeGiftTimeKey, time);
        this.m_saveDataTime = SaveDataTime;
    }

    private void SetLastGetFreeGiftTime(long time){
        ObscuredPrefs.SetLong(LocalDataManager.LastGetFreeGiftTimeKey, time);
        this.m_saveDataTime = SaveDataTime;
    }

    private void SetGetFreeGiftTotalTimes(int times){
        ObscuredPrefs.SetInt(LocalDataManager.GetFreeGiftTotalTimes, times);
        this.m_saveDataTime = SaveDataTime;
    }

    private void IncGetFreeGiftTimes(){ 
        int times = ObscuredPrefs.GetInt(LocalDataManager.GetFreeGiftTotalTimes, 0);
        ObscuredPrefs.SetInt(LocalDataManager.GetFreeGiftTotalTimes, times + 1);
        this.m_saveDataTime = SaveDataTime;
    }

    public void GetFreeGift(){
        long lastGetTime = ObscuredPrefs.GetLong(LocalDataManager.LastGetFreeGiftTimeKey, 0L);
        long todayZeroTimestamp = DateTimeUtils.GetTodayZeroTimestamp(4);
        long curTime = DateTimeUtils.GetTimeStamp();
        long leftTime = 0;
        long todayTimes = 0; 

        // Today's count restarts at 1 only when the previous claim fell before the boundary from
        // GetTodayZeroTimestamp(4) and now is past it; otherwise the count goes up by one.
        if (lastGetTime < todayZeroTimestamp && curTime >= todayZeroTimestamp){
            todayTimes = this.SetTodayGetFreeGiftTimes(1);
        }
        else{
            todayTimes = this.AddTodayGetFreeGiftTimes();
        }

        this.SetLastGetFreeGiftTime(curTime);
        this.IncGetFreeGiftTimes();

        // The cooldown grows with each claim of the day: 60, 300, 900, 1800, 7200, then 21600 for
        // the sixth and later; e.g. the third claim sets the gift time to now + 900.
        switch (todayTimes)
        {
            case 1:
                    leftTime = 60;
                break;
            case 2:
                    leftTime = 5 * 60;
                break;
            case 3:
                    leftTime = 15 * 60;
                break;
            case 4:
                    leftTime = 30 * 60;
                break;
            case 5:
                    leftTime = 2 * 60 * 60;
                break;
            default:
                leftTime = 6 * 60 * 60;
                break;
        }

        SetFreeGiftTime(DateTimeUtils.GetTimeStamp() + leftTime);
    }

    public float GetGoldCount(){
        return ObscuredPrefs.GetFloat(LocalDataManager.GoldKey, 0.0f);
    }

    public void AddGoldCount(float addCount){
        this.SetGoldCount(addCount + this.GetGoldCount());
    }

    public void SetGoldCount(float count){
        // Clamped at zero, so AddGoldCount(-50) with 30 gold stores 0 rather than -20.
        count = Math.Max(count, 0.0f);
        ObscuredPrefs.SetFloat(LocalDataManager.GoldKey, count);
        this.m_CurGold = count;
        this.m_saveDataTime = SaveDataTime;
    }

    public float GetBestScore(){
        return ObscuredPrefs.GetFloat(LocalDataManager.BestScoreKey, 0.0f);
    }

    public void SetBestScore(float score){
        ObscuredPrefs.SetFloat(LocalDataManager.BestScoreKey, score);
        this.m_BestScore = score;
        this.m_saveDataTime = SaveDataTime;
    }

    public bool IsSceneryUnlock(int sceneryId){
        // Keys are "Scenery" plus the id padded to three digits, so id 7 uses "Scenery007".
        return ObscuredPrefs.GetBool("Scenery" + String.Format("{0:D3}", sceneryId), false);
    }

    public void UnlockScenery(int sceneryId){
        ObscuredPrefs.SetBool("Scenery" + String.Format("{0:D3}", sceneryId), true);
        this.m_saveDataTime = SaveDataTime;
    }

    public void SetSelectedSceneryId(int sceneryId){
        ObscuredPrefs.SetInt(LocalDataManager.SelectedSceneryKey, sceneryId);
        this.m_saveDataTime = SaveDataTime;
    }

    public int GetSelectedSceneryId(){
        // Defaults to scene 1 when nothing was selected yet.
        return ObscuredPrefs.GetInt(LocalDataManager.SelectedSceneryKey, 1);
    }

    public void SetPropLevel(EPropType propType, int level){
        // The key is the enum member's name, so renaming an EPropType member loses its saved
        // level; unset levels read as 0.
        ObscuredPrefs.SetInt(propType.ToString(), level);
        this.m_saveDataTime = SaveDataTime;
    }

    public int GetPropLevel(EPropType propType){
        return ObscuredPrefs.GetInt(propType.ToString(), 0);
    }   
}
