/*
 * Keeps two tiered achievement tables, one for lifetime mosquito kills and one for best
 * single-game score, and reports progress on each tier through HEGameKit. Start fills both tables
 * through InitDataForAndroid, so Start must run before either Set method, or their foreach loops
 * meet null arrays. Each Set method reads one stored total from LocalDataManager and sends a
 * percentage for every tier, so the caller decides when progress is pushed.
 */
using UnityEngine;

public class GameAchievements : HESingleton<GameAchievements>
{
	public struct AchievementItem
	{
		/// <summary>
		/// The threshold the tracked value must reach for the tier to count as complete. The Set
		/// methods divide by it, so it must stay above zero.
		/// </summary>
		public float condition;
		public string id;
	}

	/// <summary>
	/// Tiers for the lifetime kill total. Each entry is reported on its own, so the order of
	/// entries does not change what is sent.
	/// </summary>
	AchievementItem[] m_KillMosquitos;

	/// <summary>
	/// Tiers for the best single-game score, filled the same way as m_KillMosquitos.
	/// </summary>
	AchievementItem[] m_SingleGameScore;
	

	// Use this for initialization
	void Start ()
	{
		// Fills both tables. InitDataForIOS fills the same two arrays with other ids and the same
		// conditions.
		InitDataForAndroid ();
	}

	/// <summary>
	/// 初始化IOS版本的数据
	/// </summary>
	void InitDataForIOS()
	{
		m_KillMosquitos = new AchievementItem[7];
		
		m_KillMosquitos [0].id = "Mosquitomustdieachieve001";
		m_KillMosquitos [0].condition = 50.0f;
		
		m_KillMosquitos [1].id = "Mosquitomustdieachieve002";
		m_KillMosquitos [1].condition = 200.0f;
		
		m_KillMosquitos [2].id = "Mosquitomustdieachieve003";
		m_KillMosquitos [2].condition = 1000.0f;
		
		m_KillMosquitos [3].id = "Mosquitomustdieachieve004";
		m_KillMosquitos [3].condition = 2000.0f;
		
		m_KillMosquitos [4].id = "Mosquitomustdieachieve005";
		m_KillMosquitos [4].condition = 8000.0f;
		
		m_KillMosquitos [5].id = "Mosquitomustdieachieve006";
		m_KillMosquitos [5].condition = 15000.0f;
		
		m_KillMosquitos [6].id = "Mosquitomustdieachieve007";
		m_KillMosquitos [6].condition = 20000.0f;
		
		m_SingleGameScore = new AchievementItem[7];
		
		
		m_SingleGameScore [0].id = "Mosquitomustdieachieve008";
		m_SingleGameScore [0].condition = 20.0f;
		
		m_SingleGameScore [1].id = "Mosquitomustdieachieve009";
		m_SingleGameScore [1].condition = 50.0f;
		
		m_SingleGameScore [2].id = "Mosquitomustdieachieve010";
		m_SingleGameScore [2].condition = 100.0f;
		
		m_SingleGameScore [3].id = "Mosquitomustdieachieve011";
		m_SingleGameScore [3].condition = 200.0f;
		
		m_SingleGameScore [4].id = "Mosquitomustdieachieve012";
		m_SingleGameScore [4].condition = 400.0f;
		
		m_SingleGameScore [5].id = "Mosquitomustdieachieve013";
		m_SingleGameScore [5].condition = 600.0f;
		
		m_SingleGameScore [6].id = "Mosquitomustdieachieve014";
		m_SingleGameScore [6].condition = 1000.0f;
	}

	/// <summary>
	/// 初始化Android版本的数据
	/// </summary>
	void InitDataForAndroid()
	{
		m_KillMosquitos = new AchievementItem[7];
		
		
		m_KillMosquitos [0].id = "YOUR_ACHIEVEMENT_ID_01";
		m_KillMosquitos [0].condition = 50.0f;
		
		m_KillMosquitos [1].id = "YOUR_ACHIEVEMENT_ID_02";
		m_KillMosquitos [1].condition = 200.0f;
		
		m_KillMosquitos [2].id = "YOUR_ACHIEVEMENT_ID_03";
		m_KillMosquitos [2].condition = 1000.0f;
		
		m_KillMosquitos [3].id = "YOUR_ACHIEVEMENT_ID_04";
		m_KillMosquitos [3].condition = 2000.0f;
		
		m_KillMosquitos [4].id = "YOUR_ACHIEVEMENT_ID_05";
		m_KillMosquitos [4].condition = 8000.0f;
		
		m_KillMosquitos [5].id = "YOUR_ACHIEVEMENT_ID_06";
		m_KillMosquitos [5].condition = 15000.0f;
		
		m_KillMosquitos [6].id = "YOUR_ACHIEVEMENT_ID_07";
		m_KillMosquitos [6].condition = 20000.0f;
		
		m_SingleGameScore = new AchievementItem[7];
		
		m_SingleGameScore [0].id = "YOUR_ACHIEVEMENT_ID_08";
		m_SingleGameScore [0].condition = 20.0f;
		
		m_SingleGameScore [1].id = "YOUR_ACHIEVEMENT_ID_09";
		m_SingleGameScore [1].condition = 50.0f;
		
		m_SingleGameScore [2].id = "YOUR_ACHIEVEMENT_ID_10";
		m_SingleGameScore [2].condition = 100.0f;
		
		m_SingleGameScore [3].id = "YOUR_ACHIEVEMENT_ID_11";
		m_SingleGameScore [3].condition = 200.0f;
		
		m_SingleGameScore [4].id = "YOUR_ACHIEVEMENT_ID_12";
		m_SingleGameScore [4].condition = 400.0f;
		
		m_SingleGameScore [5].id = "YOUR_ACHIEVEMENT_ID_13";
		m_SingleGameScore [5].condition = 600.0f;
		
		m_SingleGameScore [6].id = "YOUR_ACHIEVEMENT_ID_14";
		m_SingleGameScore [6].condition = 1000.0f;
	}

	/// <summary>
	/// 记录杀死的蚊子数量
	/// </summary>
	public void SetKillMosquitoNum()
	{
		// Every tier gets its own report. A met tier is sent as 100, and an unmet one as the
		// percentage reached: 150 kills against the 200 tier gives 150 * 100 / 200 = 75, and
		// against the 1000 tier gives 15.
		float killMosquito = LocalDataManager.Instance.GetTotalKillNum ();
		foreach (AchievementItem item in m_KillMosquitos)
		{
			if(item.condition  <= killMosquito)
			{
				HEGameKit.ReportAchievement(item.id,100.0,true);
			}
			else
			{
				HEGameKit.ReportAchievement(item.id, killMosquito * 100 / item.condition, true);
			}
		}
	}

	/// <summary>
	/// 单局游戏所达到的最大分数
	/// </summary>
	public void  SetSingleGameScore()
	{
		// The int cast drops any fractional part of BestScore before comparing. A stored 49.9
		// would count as 49 and report 49 * 100 / 50 = 98 for the 50 tier instead of completing
		// it.
		float score = (int)LocalDataManager.Instance.BestScore;
		foreach (AchievementItem item in m_SingleGameScore)
		{
			if(item.condition <= score)
			{
				HEGameKit.ReportAchievement(item.id,100.0,true);
			}
			else
			{
				HEGameKit.ReportAchievement(item.id, score * 100 / item.condition, true);
			}
		}
	}
}
