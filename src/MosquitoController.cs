/*
 * Drives one mosquito: it flaps by swapping sprites, checks on a timer whether a closed hand has
 * caught it, and handles death by slap or by spray. Start reads the four hand corner transforms
 * from the current hand's HandsContoller, and HitCheck tests the mosquito's position against them.
 * BeHit spends health, and at zero Dead plays the death clip. BeSprayed instead drops the body
 * under gravity and destroys it after a second. OnDestroy tells a FormationMosquito whether the
 * mosquito died with zero health or left some other way.
 */
using UnityEngine;

public class MosquitoController : MonoBehaviour
{
	[SerializeField]
	int m_HealthPoint = 1;
	[SerializeField]
	Sprite m_FlyingSprite;
	[SerializeField]
	bool m_InFormation;
	SpriteRenderer m_Renderer;
	Animator m_Animator;
	Transform m_Transform;
	Sprite m_NextSprite;
	//是否已经死去
	bool m_Dead;
	string m_HitFlag;
	//左手顶部顶点
	Transform m_LeftHandTopPoint;
	//左手底部顶点
	Transform m_LeftHandBottomPoint;
	//右手顶部顶点
	Transform m_RightHandTopPoint;
	//右手底部顶点
	Transform m_RightHandBottomPoint;

	void	 Awake()
	{
		m_Transform = gameObject.GetComponent<Transform>();
		m_Renderer = gameObject.GetComponent<SpriteRenderer> ();
		m_Animator= gameObject.GetComponent<Animator>();
		// The animator stays off so it does not override the swapped flapping sprites. Dead turns
		// it on for the death clip.
		m_Animator.enabled = false;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Flying swaps the renderer's sprite with m_NextSprite, so every 0.05 s the display
		// alternates between the prefab's starting sprite and m_FlyingSprite.
		m_NextSprite = m_FlyingSprite;
		var hand = SceneManager.Instance.CurHand;
		HandsContoller handContoller = hand.GetComponent<HandsContoller> ();
		m_LeftHandBottomPoint = handContoller.LeftHandBottomPoint;
		m_LeftHandTopPoint = handContoller.LeftHandTopPoint;
		
		m_RightHandBottomPoint = handContoller.RightHandBottomPoint;
		m_RightHandTopPoint = handContoller.RightHandTopPoint;

		InvokeRepeating ("Flying", 0.0f, 0.05f);
		InvokeRepeating ("HitCheck", 0.0f, 0.005f);
	}

	void HitCheck()
	{
		//fever模式及非拍打状态下不做碰撞检查
		if (GameContext.inFever || GameContext.handsStatus != EHandsStatus.IN_CLOSE || m_Dead) 
		{
			return;
		}
		//同一只手拍打一次只能消灭1只蚊子
		if (m_HitFlag == GameContext.handsCloseFlag) 
		{
			return;
		}
		//能量不足时不做碰撞检查
		if (UIManager.Instance.InGameUI.CurrentEnergy () <= 0) 
		{
			return;
		}
		// The mosquito lies between a hand's top and bottom points when the vectors from it to
		// those points face nearly opposite ways. Exactly on the segment the angle is 180, and it
		// shrinks as the mosquito moves off the line, so 140 sets the tolerance.
		Vector2 mosquitoPoint = m_Transform.position;
		//左手作碰撞检查
		Vector2 leftHandTopPoint = m_LeftHandTopPoint.position;
		Vector2 leftHandTopVector = leftHandTopPoint - mosquitoPoint;
		Vector2 leftHandBottomPoint = m_LeftHandBottomPoint.position;
		Vector2 leftHandBottomVector = leftHandBottomPoint - mosquitoPoint;
		float leftAngle = Vector2.Angle (leftHandTopVector, leftHandBottomVector);
		if (leftAngle >= 140 && leftAngle <= 220) 
		{
			BeHit ();
			return;
		}
		
		//右手作碰撞检查
		Vector2 rightHandTopPoint = m_RightHandTopPoint.position;
		Vector2 rightHandTopVector = rightHandTopPoint - mosquitoPoint;
		
		Vector2 rightHandBottomPoint = m_RightHandBottomPoint.position;
		Vector2 rightHandBottomVector = rightHandBottomPoint - mosquitoPoint;
		float rightAngle = Vector2.Angle (rightHandTopVector, rightHandBottomVector);
		if (rightAngle >= 140 && rightAngle <= 220) 
		{
			BeHit ();
		}
	}

	void Flying()
	{
		Sprite temp = m_Renderer.sprite;
		m_Renderer.sprite = m_NextSprite;
		m_NextSprite = temp;
	}

	public void Dead()
	{
		CancelInvoke ("Flying");
		CancelInvoke ("HitCheck");
		m_Dead = true;
		m_Animator.enabled = true;
		m_Animator.Play("mosquitoDead",-1,0);
	}

	void Destory()
	{
		Destroy (gameObject);
	}

	//由于喷雾被喷到
	public void BeSprayed()
	{
		if (m_Dead) 
		{
			return;
		}
		m_Dead = true;
		CancelInvoke ("Flying");
		CancelInvoke ("HitCheck");
		// Setting health to zero makes OnDestroy report a sprayed mosquito as killed too.
		m_HealthPoint = 0;
		MoveController moveCtrl = gameObject.GetComponent<MoveController>();
		if (moveCtrl != null)
		{
			moveCtrl.StopMove();
		}
		gameObject.GetComponent<SpriteRenderer> ().sprite = MosquitoGenerator.Instance.MosquitoDeadBySpray;
		gameObject.GetComponent<Rigidbody2D> ().gravityScale = 1;
		Invoke ("Destory",1.0f);
	}

	//被拍打到
	public void BeHit()
	{
		// Storing the current close flag makes HitCheck skip this mosquito until the hands close
		// again. A mosquito with 2 health points therefore needs two separate slaps.
		m_HitFlag = GameContext.handsCloseFlag;
		GameManager.Instance.HitMosquito ();
		m_HealthPoint --;
		if (m_HealthPoint > 0) 
		{
			//隐藏
			m_Transform.Find ("king_halo").gameObject.SetActive (false);
			SoundManager.Instance.DestroyHalo();
		}
		else
		{
			SoundManager.Instance.MosquitoDead();
			if(!GameContext.inFever)
			LocalDataManager.Instance.AddKillNum(1);
			Dead();
		}
	}

	void OnDestroy()
	{
		// In a formation the FormationMosquito sits on the parent; otherwise it sits on this
		// object. Any health other than zero, such as when MoveController destroys the mosquito
		// off screen, is reported as not killed with an empty flag.
		FormationMosquito formationMosquito = m_InFormation ? m_Transform.parent.gameObject.GetComponent<FormationMosquito> ()
		: gameObject.GetComponent<FormationMosquito> ();
		if (m_HealthPoint == 0)
		{
			formationMosquito.ChildDead(gameObject,true,m_HitFlag);
		} 
		else
		{
			formationMosquito.ChildDead(gameObject,false,string.Empty);
		}
	}
}
