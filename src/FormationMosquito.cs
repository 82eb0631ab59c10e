/*
 * Counts down the living mosquitoes in a formation as ChildDead reports each death. Every hit
 * awards score and optional gold, multiplied by the double-score prop effect. Bonus score is added
 * when every death was a hit, and a further bonus when all those hits also carried the same dead
 * flag. An object with no children is its own single mosquito. A container destroys itself when
 * its count reaches zero. On destruction it tells MosquitoGenerator to forget it and, in normal
 * play, asks for a replacement.
 */
using UnityEngine;

/// <summary>
/// 蚊子阵型
/// </summary>
public class FormationMosquito : MonoBehaviour
{

	Transform m_Transfrom;

	bool m_IsContainer = false;
	int m_ChildCount;

	Vector3 m_Direction;

	[SerializeField]
	EAppearMode m_AppearMode;

	[Tooltip("打死每只蚊子获得的分数")]
	[SerializeField]
	int m_KillGetScore = 1;

	[Tooltip("全部杀死后额外获得分数")]
	[SerializeField]
	int m_KillAllGetScore;

	[SerializeField]
	[Tooltip("阵型中蚊子全部杀死播放的动画效果")]
	GameObject m_KillAllEffect;

	//这里面是随机权重
	[Tooltip("随机权重")]
	[SerializeField]
	int m_Weight = 20;

	[SerializeField]
	[Tooltip("一次性全部击杀奖励的分数")]
	int m_OneTimeKillAllGetScore;

	[SerializeField]
	[Tooltip("打死每只蚊子获得的金币数量")]
	int m_KillGetGold;

	[SerializeField]
	[Tooltip("爆金币预制体")]
	GameObject m_GoldBombPrefab;

	bool m_AllBeKilled = true;

	bool m_OnceKill = true;

	string m_DeadFlag;

	[Tooltip("是否为FEVER蚊子阵型")]
	[SerializeField]
	bool m_IsFever;

	public EAppearMode AppearMode
	{
		get
		{
			return m_AppearMode;
		}
	}

	public int Weight
	{
		get
		{
			return m_Weight;
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	void Awake ()
	{
		m_Transfrom = gameObject.GetComponent<Transform>();
		m_ChildCount = m_Transfrom.childCount;
		m_IsContainer = m_ChildCount > 0;
		// With no children the object itself is the mosquito, so the count becomes 1 and one
		// ChildDead call brings it to zero. Because m_IsContainer stays false, ChildDead never
		// destroys it.
		m_ChildCount = m_ChildCount > 0 ? m_ChildCount : 1;
	}

	/// <summary>
	/// 下级阵型蚊子死亡
	/// </summary>
	public void ChildDead(GameObject child, bool beHit, string deadFlag = "")
	{
		m_ChildCount --;

		if(beHit)
		{
			int effect = (int)GameContext.GetPropEffect(EPropType.DOUBLE_SCORE);
			// An effect of 0 is treated as a multiplier of 1. An effect of 2 doubles every award
			// below.
			effect = effect == 0 ? 1 : effect;

			//deadFlag主要用来判断，是否能够一次性杀死完
			if (m_DeadFlag == null)
			{
				// The first hit's flag becomes the reference, and any later hit with a different
				// flag rules out the one-time bonus. The default "" is not null, so the first hit
				// always sets it.
				m_DeadFlag = deadFlag;
			}
			else if (m_DeadFlag != deadFlag)
			{
				m_OnceKill = false;
			}

			//得分提示
			Vector3 pos = child.transform.position;
			HESingleton<GameManager>.Instance.AddScore(this.m_KillGetScore * effect);
			HESingleton<PropGenerator>.Instance.ShowGetScoreTips(this.m_KillGetScore * effect, pos);

			if(m_KillGetGold > 0)
			{
				//爆金币
				GameObject goldBombGo = Instantiate(m_GoldBombPrefab, pos, Quaternion.identity) as GameObject;
				goldBombGo.GetComponent<Animator>().Play("GoldBomb", -1, 0);
				LocalDataManager.Instance.AddGoldCount(m_KillGetGold);
			}

			//加分
			if (m_ChildCount == 0 && m_AllBeKilled && m_KillAllGetScore > 0)
			{
				HESingleton<GameManager>.Instance.AddScore(this.m_KillAllGetScore * effect);
				HESingleton<PropGenerator>.Instance.ShowGetScoreTips(this.m_KillAllGetScore * effect, pos);
				if (m_KillAllEffect != null)
				{
					Instantiate(m_KillAllEffect);
				}
			}

			//完美一次！！！ 所有蚊子全部一次性死亡
			if (m_ChildCount == 0 && m_AllBeKilled && m_OnceKill && m_OneTimeKillAllGetScore > 0)
			{

				HESingleton<GameManager>.Instance.AddScore(this.m_OneTimeKillAllGetScore * effect);
				HESingleton<PropGenerator>.Instance.ShowGetScoreTips(this.m_OneTimeKillAllGetScore * effect, pos);
				HESingleton<SoundManager>.Instance.HitPerfect();

				// Shows the awesome banner when the score multiplier is above 1, otherwise the
				// perfect banner.
				HESingleton<PropGenerator>.Instance.ShowAwesome(effect > 1);
			}
		}
		else
		{
			m_AllBeKilled = false;
		}

		// Only containers are destroyed here; a childless formation is left for other code to
		// remove.
		if(m_IsContainer && m_ChildCount == 0)
		{
			GameObject.Destroy(this.gameObject);
		}
	}

	private void OnDestroy()
	{
		MosquitoGenerator gen = HESingleton<MosquitoGenerator>.Instance;
		if(gen == null)
		{
			return;
		}

		gen.MosquiteDead(gameObject, this.m_IsFever);

		// Fever formations are never replaced here, because GenerateForFever spawns them in timed
		// batches instead.
		if(GameContext.inGame && !m_IsFever && !GameContext.inFever && !GameContext.waitRevive)
		{
			//重新生成
			gen.Generate();
		}
	}
}
