using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


/// <summary>
/// Holds the current round's score and the best record, and mirrors the music switch into
/// PlayerPrefs.
/// </summary>
public class GameDataManager : MonoBehaviour
{
    public static GameDataManager Instance;

    private float m_Score;
    private float m_BestScore;
    private bool m_IsNewRecord;
    private float m_LastBestScore;

    private bool m_MusicEnable;

    public float Score { 
        get { return this.m_Score; }
        // A score above the best moves the old best to LastBestScore (once, while the record
        // stands) and persists the new one at once; a later lower value clears IsNewRecord even
        // if a record was set earlier in the round.
        set { 
            this.m_Score = value;
            if (this.m_Score > this.m_BestScore){
                if (!this.m_IsNewRecord) this.m_LastBestScore = this.m_BestScore;
                this.m_BestScore = this.m_Score;
                this.m_IsNewRecord = true;
                LocalDataManager.Instance.SetBestScore(this.m_BestScore);
            }
            else{
                this.m_IsNewRecord = false;
            }
        } 
    }
    public float BestScore { get { return this.m_BestScore; } }
    public bool IsNewRecord { get { return this.m_IsNewRecord; } }
    public float LastBestScore { get { return this.m_LastBestScore; } }

    public bool MusicEnable {
        get { return this.m_MusicEnable; }
        set {
            this.m_MusicEnable = value;
            PlayerPrefs.SetInt("kMusicOn", value ? 1 : 0);
        }
    }

    public Font[] fonts;

    void Awake()
    {
        // A second instance logs and returns without taking over, so Instance keeps pointing at
        // the first one.
        if(GameDataManager.Instance != null){
            Debug.LogError("More than one GameDataManager found in the scene");
            return;
        }

        GameDataManager.Instance = this;
        this.ResetData();
    }         

    public void ResetData(){
        this.m_Score = 0;
        // Reads LocalDataManager.Instance, so LocalDataManager's Awake must have run before this
        // one.
        this.m_BestScore = LocalDataManager.Instance.BestScore;
        this.m_IsNewRecord = false;
        this.m_LastBestScore = 0f;
        // Music defaults to on when the key has never been written.
        this.m_MusicEnable = PlayerPrefs.GetInt("kMusicOn", 1) > 0;
    }

}
