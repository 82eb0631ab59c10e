/*
 * Moves a mosquito in one of two modes: RAMDOM hops between random target points, and
 * BOTTOM_OR_TOP crosses the screen vertically with a wandering x. Start sets the first target and
 * delays movement by m_DelayTime. If m_AppearSeconds is set, Start also schedules a later switch
 * of the target to below the screen. FixedUpdate moves the object each physics step and destroys
 * it once it has been on screen and then leaves.
 */
using UnityEngine;

public class MoveController : MonoBehaviour
{
	[SerializeField]
	[Tooltip("飞行速度")]
	float m_MoveSpeed = 0.5f;
	[SerializeField]
	EAppearMode m_AppearMode;
	[SerializeField]
	[Tooltip("蚊子生存期，指定时间后消失")]
	float m_AppearSeconds;
	[SerializeField]
	[Tooltip("延迟运动的时间")]
	float m_DelayTime;
	[SerializeField]
	[Tooltip("是否在处于fever模式下运动的蚊子")]
	bool m_InFever;

	Transform m_Transform;
	Vector3 m_StartPos = Vector3.zero;
	Vector3 m_TargetPos = Vector3.zero;
	float m_SlerpT;
	Vector3 m_Direction;
	float m_XAxis;
	bool m_StartMove;
	bool m_EnterScreen;

	void Awake()
	{
		m_Transform = gameObject.GetComponent<Transform> ();
	}

	// Use this for initialization
	void Start ()
	{
		m_TargetPos = m_StartPos = m_Transform.position;

		if (m_AppearMode == EAppearMode.BOTTOM_OR_TOP) 
		{
			// The target mirrors the start across y = 0; starting at y = 4 aims at y = -4, heading
			// down.
			m_TargetPos = new Vector3(m_StartPos.x,0-m_StartPos.y,m_StartPos.z);
			m_Direction = m_StartPos.y > 0 ? Vector3.down : Vector3.up;
			InvokeRepeating("ChangeXAxis",0,0.25f);
		}
		Invoke ("StartMove", m_DelayTime);

		if (m_AppearSeconds > 0)
		{
			//m_AppearSeconds表示蚊子多少秒出现，并生存m_AppearSeconds秒
			Invoke ("GoOutScreen", m_AppearSeconds + m_DelayTime);
		}
	}

	/// <summary>
	/// 开始移动
	/// </summary>
	void StartMove()
	{
		m_StartMove = true;
	}
	
	/// <summary>
	/// 停止移动
	/// </summary>
	public void StopMove()
	{
		m_StartMove = false;
	}
	
	void FixedUpdate()
	{
		if (!m_StartMove)
		{
			return;
		}
		//蚊子没有飞入屏幕时是与m_AppearSeconds无关的，处于飞入屏幕状态
		if (!m_EnterScreen) 
		{
			MoveCtrl ();
			// Leaving-screen checks wait until the mosquito first enters, so one spawned outside
			// is not destroyed at once.
			if (MosquitoUtils.GameObjectInScreen(m_Transform)) 
			{
				m_EnterScreen = true;
			}
			return;
		}
		//飞出屏幕时蚊子消亡
		if (MosquitoUtils.GameObjectOutScreen (m_Transform)) 
		{
			Destroy (gameObject);
		} 
		else 
		{
			MoveCtrl();
		}
	}

	void MoveCtrl()
	{
		if (m_AppearMode == EAppearMode.RAMDOM)
		{
			RandomMove ();
		}
		if (m_AppearMode == EAppearMode.BOTTOM_OR_TOP)
		{
			LineMove ();
		}
	}

	void ChangeXAxis()
	{
		m_XAxis = Random.Range (-1.5f, 1.5f);
	}

	void RandomMove()
	{
		if (Vector3.Distance(m_Transform.position,m_TargetPos) > 0.1) 
		{
			// m_SlerpT grows each step, so the lerp fraction rises and the approach speeds up.
			// Once within 0.1, GenerateNextPos picks a new point and resets the fraction.
			m_SlerpT += GetSpeed ();
			m_Transform.position = Vector3.Lerp(m_Transform.position,m_TargetPos,Time.deltaTime * m_SlerpT);
		}
		else 
		{
			GenerateNextPos();
		}
	}

	void LineMove()
	{
		m_SlerpT += GetSpeed ();
		int sign = m_Direction == Vector3.up ? 1 : -1;
		// The target sits 0.1 past the mirrored y in the travel direction, so the lerp carries the
		// mosquito beyond that line rather than settling short of it.
		m_Transform.position = Vector3.Lerp (m_Transform.position, new Vector3 (m_XAxis, m_TargetPos.y + 0.1f * sign, 0), Time.deltaTime * m_SlerpT * 0.05f);
	}

	void GenerateNextPos()
	{
		m_SlerpT = 0.0f;
		m_StartPos = m_TargetPos;
		if (m_InFever)
		{
			m_TargetPos = new Vector3(Random.Range(-2.0f,2.0f),Random.Range(-3.5f,3.5f),0);
		}
		else
		{
			m_TargetPos = new Vector3(Random.Range(-1f,1f),Random.Range(-2.0f,2.0f),0);
		}
	}

	float GetSpeed()
	{
		//根据道具效果来赋值蚊子速度
		float speed = m_MoveSpeed * (1 - GameContext.GetPropEffect(EPropType.DECELERATE));
		// A speed of 0.5 with a decelerate effect of 0.4 gives 0.3. An effect of 1 gives 0, so
		// m_SlerpT stops growing.
		return speed;
	}

	void GoOutScreen()
	{
		m_TargetPos = Camera.main.ViewportToWorldPoint (new Vector2 (0.51f, -0.1f));
	}

}
