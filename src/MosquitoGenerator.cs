/*
 * Spawns mosquito formations from prefab lists and parents them under one container. Spawn points
 * are taken from tagged scene objects gathered in Awake. Each spawned object is recorded so the
 * two clear methods can destroy them. Normal spawning runs one formation at a time, because
 * FormationMosquito.OnDestroy calls Generate again. Fever spawning reschedules itself with Invoke
 * until the batch count is reached. MosquiteDead removes destroyed objects from the matching list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 蚊子生成服
/// </summary>
public class MosquitoGenerator : HESingleton<MosquitoGenerator>
{
	[SerializeField]
	[Tooltip("默认情况下生成的蚊子")]
	List<FormationMosquito> m_DefaultMosquito;

	[Tooltip("进入FEVER状态生成的蚊子")]
	[SerializeField]
	FormationMosquito m_FeverMosquito;

    [Tooltip("蚊子父节点")]
    [SerializeField]
    Transform m_MosquitoContainer;

	[Tooltip("可生成的蚊子列表")]
	[SerializeField]
	List<FormationMosquito> m_MosquitoList;

	[Tooltip("蚊子被喷剂喷死时的样子")]
	[SerializeField]
	Sprite m_MosquitoDeadBySpray;

	int m_GenerateCount;

	int m_GeneratedFeverMosquitoBatches;

	[Tooltip("间隔多长时间生成一批FEVER蚊子")]
	[SerializeField]
	float m_FeverIntervalTime = 0.5f;

	[Tooltip("累计生成多少批FEVER蚊子")]
	[SerializeField]
	int m_FeverMosquitoBatches = 10;

	List<Vector3> m_RandomBirthPosition = new List<Vector3>();
	List<Vector3> m_FormationBirthPosition = new List<Vector3>();

	List<GameObject> m_GeneratedMosquitoList = new List<GameObject>();

	List<GameObject> m_GeneratedFeverMosquitoList = new List<GameObject>();

	public Sprite MosquitoDeadBySpray
	{
		get
		{
			return m_MosquitoDeadBySpray;
		}
	}

	/// <summary>
	/// 初始化
	/// </summary>
	void Awake()
	{
		// Spawn positions are copied once at wake, so tagged objects moved later are not
		// reflected.
		GameObject[] unitStartPosList = GameObject.FindGameObjectsWithTag("UnitStartPos");

		foreach (GameObject obj in unitStartPosList)
		{
			m_RandomBirthPosition.Add(obj.transform.position);
		}

		GameObject[] formationStartPosList = GameObject.FindGameObjectsWithTag("FormationBirthPos");

		foreach (GameObject obj in formationStartPosList)
		{
			m_FormationBirthPosition.Add(obj.transform.position);
		}
	}

	/// <summary>
	/// 生成FEVER状态下的蚊子
	/// </summary>
	public void GenerateForFever()
	{
		GameObject go = GameObject.Instantiate<GameObject>(m_FeverMosquito.gameObject);
		go.name = m_FeverMosquito.gameObject.name;
		go.transform.parent = m_MosquitoContainer;
		if (m_FeverMosquito.AppearMode == EAppearMode.RANDOM_UNIT)
		{
			// Random.Range with int arguments excludes the upper bound, so the index falls in [0,
			// Count).
			go.transform.position = m_RandomBirthPosition[Random.Range(0, m_RandomBirthPosition.Count)];
		}
		else
		{
			go.transform.position = m_FormationBirthPosition[Random.Range(0, m_FormationBirthPosition.Count)];
		}

		m_GeneratedFeverMosquitoList.Add(go);

		m_GeneratedFeverMosquitoBatches++;

		// With 10 batches and a 0.5 s interval, the tenth spawn brings the count to 10 and stops
		// the chain. That gives ten spawns over 4.5 seconds after the first.
		if(m_GeneratedFeverMosquitoBatches < m_FeverMosquitoBatches)
		{
			Invoke("GenerateForFever", m_FeverIntervalTime);
		}
	}

	/// <summary>
	/// 生成蚊子
	/// </summary>
	public GameObject Generate()
	{
		m_GenerateCount ++;

		FormationMosquito fm;

		//Zen模式下没有体力颜色，也不用生成特殊的体力蚊子
		if(GameContext.gameMode != EGameMode.MODE_ZEN && m_GenerateCount % 5 == 0)
		{
			fm = RandomHelper.RandMosquito(m_MosquitoList, 1)[0];
		}
		else
		{
			fm = RandomHelper.RandMosquito(m_DefaultMosquito, 1)[0];
		}

		GameObject go = GameObject.Instantiate<GameObject>(fm.gameObject);
		// The timestamp prefix gives each normal spawn a distinct name; fever copies keep the
		// prefab name.
		go.name = HEUtils.GetTimeStamp(true) + "-" + fm.gameObject.name;
		go.transform.parent = m_MosquitoContainer;
		if(fm.AppearMode == EAppearMode.RANDOM_UNIT)
		{
			go.transform.position = m_RandomBirthPosition[Random.Range(0, m_RandomBirthPosition.Count)];
		}
		else
		{
			go.transform.position = m_FormationBirthPosition[Random.Range(0, m_FormationBirthPosition.Count)];
		}
		m_GeneratedMosquitoList.Add(go);

		// Each normal spawn adds 0.1 through the in-game UI's IncDecreaseRate.
		HESingleton<UIManager>.Instance.InGameUI.IncDecreaseRate(0.1f);

		return go;
	}

	/// <summary>
	/// 清除蚊子
	/// </summary>
	public void ClearMosquito()
	{
		foreach(GameObject go in m_GeneratedMosquitoList)
		{
			Destroy(go);
		}

		foreach (GameObject go in m_GeneratedFeverMosquitoList)
		{
			Destroy(go);
		}

		m_GeneratedMosquitoList.Clear();
		m_GeneratedFeverMosquitoList.Clear();

		// Resetting the counter restarts the every-fifth cycle for the next game.
		m_GenerateCount = 0;
		m_GeneratedFeverMosquitoBatches = 0;
	}

	/// <summary>
	/// 清除所有FEVER状态下生成的蚊子
	/// </summary>
	public void ClearAllFeverMosquito()
	{
		foreach(GameObject go in m_GeneratedFeverMosquitoList)
		{
			Destroy(go);
		}

		m_GeneratedFeverMosquitoList.Clear();
		// Resetting the batch count lets the next GenerateForFever call run a full set of batches.
		m_GeneratedFeverMosquitoBatches = 0;
	}

	/// <summary>
	/// 蚊子死了
	/// </summary>
	public void MosquiteDead(GameObject mosquite, bool isFever)
	{
		if(isFever)
		{
			m_GeneratedFeverMosquitoList.Remove(mosquite);
		}
		else
		{
			m_GeneratedMosquitoList.Remove(mosquite);
		}
	}
}
