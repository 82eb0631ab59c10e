/*
 * Runs a collectable prop that drifts inside the screen, can be slapped by the hands, and then
 * applies its effect. Start computes the movement bounds, the prop's level and the hand corner
 * points, and schedules self-destruction after 5 s. HitCheck uses the same angle test as the
 * mosquitoes, and BeHitByHand freezes the prop, plays its hit clip and calls Effect. Timed props
 * stay alive until EffectEnd destroys them, while the bomb acts when AnimationComplete is called.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PropController : MonoBehaviour
{
	[SerializeField]
	EPropType m_PropType;
	[SerializeField]
	float m_MoveSpeed;

	Transform m_Transform;
	BoxCollider2D m_Collider;
	Animator m_Animator;

	Vector2 m_Direction = Vector2.zero;
	Vector2 m_MinXY = Vector2.zero;
	Vector2 m_MaxXY = Vector2.zero;
	bool m_Moving;
	int m_Level = 1;
	bool m_BeHit;
	//左手顶部顶点
	Transform m_LeftHandTopPoint;
	//左手底部顶点
	Transform m_LeftHandBottomPoint;
	//右手顶部顶点
	Transform m_RightHandTopPoint;
	//右手底部顶点
	Transform m_RightHandBottomPoint;
	
	void Awake()
	{
		m_Transform = gameObject.GetComponent<Transform>();
		m_Collider = gameObject.GetComponent<BoxCollider2D> ();
		m_Animator = gameObject.GetComponent<Animator>();
		m_Animator.enabled = false;
	}

	// Use this for initialization
	void Start ()
	{
		Vector2 bounds = m_Collider.bounds.size;
		float width = Screen.width;
		float height = Screen.height;
		Vector2 minXY = Camera.main.ScreenToWorldPoint (Vector2.zero);
		Vector2 maxXY = Camera.main.ScreenToWorldPoint (new Vector2 (width, height));
		// The bounds are the screen's world corners inset by half the collider size, so the whole
		// prop stays visible. A 1-unit-wide prop on a screen spanning x = -3 to 3 moves between
		// -2.5 and 2.5.
		m_MinXY.x = minXY.x + bounds.x / 2;
		m_MinXY.y = minXY.y + bounds.y / 2;
		m_MaxXY.x = maxXY.x - bounds.x / 2;
		m_MaxXY.y = maxXY.y - bounds.y / 2;

		m_Level = LocalDataManager.Instance.GetPropLevel (m_PropType);
		// A stored level of 0 is treated as level 1 for the duration and effect lookups.
		m_Level = m_Level == 0 ? 1 : m_Level;

		var hand = SceneManager.Instance.CurHand;
		HandsContoller handContoller = hand.GetComponent<HandsContoller> ();
		m_LeftHandBottomPoint = handContoller.LeftHandBottomPoint;
		m_LeftHandTopPoint = handContoller.LeftHandTopPoint;
		
		m_RightHandBottomPoint = handContoller.RightHandBottomPoint;
		m_RightHandTopPoint = handContoller.RightHandTopPoint;

		Invoke ("Destory", 5.0f);
		InvokeRepeating ("HitCheck", 0.0f, 0.001f);
	}

	void FixedUpdate()
	{
		//被拍打后，不再作任何移动
		if (m_BeHit) 
			return;
		//防止道具出现在屏幕外
		if (m_Moving)
		{
			// After the first step the direction changes only when a bound is reached, and it is
			// then re-aimed toward the centre.
			var curPos = (Vector2)m_Transform.position;
			if (curPos.x <= m_MinXY.x || curPos.x >= m_MaxXY.x || curPos.y <= m_MinXY.y || curPos.y >= m_MaxXY.y)
				m_Direction = CalInitDirection();
		}
		else
			m_Direction = CalInitDirection();

		m_Transform.Translate(m_Direction * m_MoveSpeed * Time.deltaTime);
		m_Moving = true;
	}

	void HitCheck()
	{
		if (GameContext.handsStatus != EHandsStatus.IN_CLOSE || m_BeHit)
		{
			return;
		}
		if (UIManager.Instance.InGameUI.CurrentEnergy () <= 0) 
		{
			return;
		}
		// The prop counts as slapped when it lies near the line between a hand's top and bottom
		// points, judged by the angle between the vectors to them. Unlike the mosquito check, this
		// one also runs during fever.
		Vector2 propPoint = m_Transform.position;
		//左手作碰撞检查
		Vector2 leftHandTopPoint = m_LeftHandTopPoint.position;
		Vector2 leftHandTopVector = leftHandTopPoint - propPoint;
		Vector2 leftHandBottomPoint = m_LeftHandBottomPoint.position;
		Vector2 leftHandBottomVector = leftHandBottomPoint - propPoint;
		float leftAngle = Vector2.Angle (leftHandTopVector, leftHandBottomVector);
		if (leftAngle >= 140 && leftAngle <= 220) 
		{
			BeHitByHand ();
			return;
		}

		//右手作碰撞检查
		Vector2 rightHandTopPoint = m_RightHandTopPoint.position;
		Vector2 rightHandTopVector = rightHandTopPoint - propPoint;

		Vector2 rightHandBottomPoint = m_RightHandBottomPoint.position;
		Vector2 rightHandBottomVector = rightHandBottomPoint - propPoint;
		float rightAngle = Vector2.Angle (rightHandTopVector, rightHandBottomVector);
		if (rightAngle >= 140 && rightAngle <= 220) 
		{
			BeHitByHand ();
		}
	}

	Vector2 CalInitDirection()
	{
		// Returns a unit diagonal pointing toward the origin from the current quadrant; (1.2,
		// -0.5) is right-bottom and yields about (-0.707, 0.707). A point on an axis takes the
		// first matching case, so (0, 2) counts as right-top.
		var pos = (Vector2)m_Transform.position;
		//在右上
		if (pos.x >= 0 && pos.y >= 0)
			return new Vector2(-1, -1).normalized;
		//在左上
		if (pos.x <= 0 && pos.y >= 0)
			return new Vector2(1, -1).normalized;
		//在左下
		if (pos.x <= 0 && pos.y <= 0)
			return new Vector2(1, 1).normalized;
		//在右下
		if (pos.x >= 0 && pos.y <= 0)
			return new Vector2(-1, 1).normalized;

		return new Vector2(-1, -1).normalized;
	}

	void Destory()
	{
		if (IsInvoking ("EffectEnd")) 
		{
			CancelInvoke ("EffectEnd");
		}
		Destroy (gameObject);
	}

	public void BeHitByHand()
	{
		// Cancelling Destory keeps the prop alive through its clip and effect, until EffectEnd or
		// AnimationComplete destroys it.
		CancelInvoke ("HitCheck");
		CancelInvoke ("Destory");
		//防止在显示动画过程中碰撞到
		GameManager.Instance.HitProp ();
		AudioClip sound = PropGenerator.Instance.GetHitEffect (m_PropType);
		SoundManager.Instance.PlaySoundEffect (sound);
		m_BeHit = true;
		PlayHitAnimation ();
		Effect ();
	}

	void PlayHitAnimation()
	{
		m_Animator.enabled = true;
		if (m_PropType == EPropType.BOMB)
		{
			m_Animator.Play ("BombPropHit",-1,0);
		}
		if (m_PropType == EPropType.HAND_BLOW_UP) 
		{
			m_Animator.Play ("HandBlowUpPropHit",-1,0);
		}
		if (m_PropType == EPropType.DOUBLE_SCORE) 
		{
			m_Animator.Play ("DoubleScorePropHit",-1,0);
		}
		if (m_PropType == EPropType.DECELERATE) 
		{
			m_Animator.Play ("DeceleratePropHit",-1,0);
		}
	}

	void Effect()
	{
		//根据不同的道具创建不同的效果值
		float duration = PropGenerator.Instance.GetPropDurationTime (m_PropType, m_Level);
		// The collider is switched off once the prop is hit. The bomb gets no timer here because
		// its energy cost is applied from AnimationComplete.
		m_Collider.enabled = false;
		switch(m_PropType)
		{
		case EPropType.BOMB:
			break;
		case EPropType.DECELERATE:
			DecelerateEffect();
			UIManager.Instance.iceFrameUI.SetEffectEndTime(duration);
			Invoke("EffectEnd", duration);
			break;
		case EPropType.DOUBLE_SCORE:
			DoubleScoreEffect();
			Invoke("EffectEnd", duration);
			break;
		case EPropType.HAND_BLOW_UP:
			HandBlowupEffect();
			Invoke("EffectEnd", duration);
			break;
		}
	}

	void BombEffect()
	{
		//能量条减少
		float energy = PropGenerator.Instance.GetPropEffect (m_PropType, m_Level);
		UIManager.Instance.InGameUI.ReduceEnergy (energy);
	}

	void HandBlowupEffect()
	{
		float duration = PropGenerator.Instance.GetPropDurationTime (m_PropType, m_Level);
		GameContext.AddPropEffecTime (m_PropType, duration);
	}

	void DoubleScoreEffect()
	{
		float duration = PropGenerator.Instance.GetPropDurationTime (m_PropType, m_Level);
		GameContext.AddPropEffecTime (m_PropType, duration);
	}

	void DecelerateEffect()
	{
		float duration = PropGenerator.Instance.GetPropDurationTime (m_PropType, m_Level);
		GameContext.AddPropEffecTime (m_PropType, duration);
	}

	void EffectEnd()
	{
		Destory ();
	}

	//动画播放完成回调
	void AnimationComplete()
	{
		if(m_PropType == EPropType.BOMB)
		{
			// Object.Destroy takes effect only at the end of the frame, so BombEffect still runs
			// afterwards and lowers the energy by the level's bomb value.
			Destory();
			BombEffect();
		}
	}
}
