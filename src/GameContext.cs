/*
 * Holds the mutable state of the current round in static fields shared by every caller, plus a
 * table of prop effects keyed by prop type with their expiry timestamps. Reset clears the round
 * state but leaves gameMode and feverEndTime untouched, so StartGame sets the mode after calling
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameContext
{
    public static EHandsStatus handsStatus = EHandsStatus.IDLE;

    public static ERacketStatus racketStatus = ERacketStatus.IDEA;

    public static bool inGame = false;

    public static bool inFever = false;

    public static long feverEndTime = 0;

    public static int reviveTimes = 0;

    public static bool waitRevive = false;

    public static bool waitGameOver = false;

    public static EGameMode gameMode = EGameMode.MODE_CHALLENGE;

    /// <summary>
    /// Maps each prop type to the DateTimeUtils.GetTimeStamp value at which its effect ends; a
    /// missing entry means the prop has not run since the last clear.
    /// </summary>
    private static Dictionary<EPropType, long> m_PropEffectEndTime = new Dictionary<EPropType, long>();

    public static string handsCloseFlag = null;

    public static void Reset(){
        GameContext.m_PropEffectEndTime.Clear();
        GameContext.handsStatus = EHandsStatus.IDLE;
        GameContext.racketStatus = ERacketStatus.IDEA;
        GameContext.handsCloseFlag = null;
        GameContext.inGame = false;
        GameContext.inFever = false;
        GameContext.waitRevive = false;
        GameContext.waitGameOver = false;
        GameContext.reviveTimes = 0;

    }
    
    public static void AddPropEffecTime(EPropType propId, float time){
        // Casting truncates the fraction, so 2.9 adds 2 units. Stacking: if the effect still runs
        // (end T+3, now T), adding 5 gives T+8; if it already ended, the new end is now+5.
        long timeSpan = (long)time;
        if (!GameContext.m_PropEffectEndTime.ContainsKey(propId))
        {
            GameContext.m_PropEffectEndTime.Add(propId, DateTimeUtils.GetTimeStamp() + timeSpan);
        }
        else{
            long nowEndTime = GameContext.m_PropEffectEndTime[propId];
            GameContext.m_PropEffectEndTime.Remove(propId);
            if (nowEndTime >= DateTimeUtils.GetTimeStamp()){
                GameContext.m_PropEffectEndTime.Add(propId, nowEndTime + timeSpan);
            }
            else{
                GameContext.m_PropEffectEndTime.Add(propId, DateTimeUtils.GetTimeStamp() + timeSpan);
            }
        }
    }

    public static bool PropEffect(EPropType propId)
    {
        if (GameContext.m_PropEffectEndTime.ContainsKey(propId)){
            // Inclusive, so the effect still counts on the exact end timestamp.
            return GameContext.m_PropEffectEndTime[propId] >= DateTimeUtils.GetTimeStamp();
        }
        return false;
    }

    public static float GetPropEffect(EPropType type){
        // An expired or never-started prop yields 0; otherwise the strength comes from the stored
        // upgrade level via PropGenerator.
        if (!GameContext.PropEffect(type)){
            return 0.0f;
        }

        int nowLevel = LocalDataManager.Instance.GetPropLevel(type);
        return HESingleton<PropGenerator>.Instance.GetPropEffect(type, nowLevel);
    }

    public static void ClearPropEffect(){
        GameContext.m_PropEffectEndTime.Clear();
    }

    public static int AddReviveTimes(){
        // Returns the count after incrementing, so the first revive returns 1.
        return GameContext.reviveTimes += 1;
    }
}
