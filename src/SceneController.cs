/*
 * Animates the scene itself: eyes that follow a mosquito's x position, a zoom toward 1.4 during
 * slow motion, and the game-over sequence. GameOver polls until the hands are back to normal. It
 * then either opens the revive screen or resets the game context and plays the named clip, whose
 * completion callback ends the game.
 */
using UnityEngine;

/// <summary>
/// 场景控制器，控制场景的一些运动以及动画播放
/// </summary>

[RequireComponent(typeof(Animator))]
public class SceneController : MonoBehaviour
{
	[SerializeField]
	string m_AnimationName;

	AudioSource m_AudioSource;
	Transform m_Transform;
	Animator m_Animator;
	bool m_SlowMotion;

	[SerializeField]
	Transform m_Eyes;
	Vector3 m_EyesOriginPos;

	// Use this for initialization
	void Start ()
	{
		m_AudioSource = gameObject.GetComponent<AudioSource> ();
		m_Transform = gameObject.GetComponent<Transform> ();
		m_Animator = gameObject.GetComponent<Animator> ();
		m_Animator.enabled = false;
		if (m_Eyes != null)
		{
			m_EyesOriginPos = m_Eyes.localPosition;
		}
	}

	void FixedUpdate()
	{
		if (m_Eyes == null)
			return;
		//找到最下面那个蚊子
		var mosquitos = GameObject.FindGameObjectsWithTag ("Mosquito");
		if (mosquitos == null || mosquitos.Length == 0)
		{
			//回复原状
			m_Eyes.localPosition = m_EyesOriginPos;
			return;
		}
		// Follows the first object FindGameObjectsWithTag returns. Its x is scaled by 10 and
		// clamped to ±20, so x = 1.5 gives 15 and x = 3 gives 20.
		var m = mosquitos [0];
		Vector3 mPos = m.transform.position;
		//乘以10是为了加大幅度，看起来比较明显
		float newX = mPos.x * 10;
		//处理一下边界情况，
		newX = newX > 20 ? 20 : newX;
		newX = newX < -20 ? -20 : newX;
		m_Eyes.localPosition = new Vector3 (newX, m_EyesOriginPos.y, m_EyesOriginPos.z);
	}

	void LateUpdate()
	{
		Vector3 curScale = m_Transform.localScale;
		if (m_SlowMotion)
		{
			// Moving 10% of the remaining distance each frame eases the scale; starting from 1.0,
			// the first frame reaches 1.04.
			m_Transform.localScale = Vector3.Lerp (curScale, new Vector3 (1.4f, 1.4f, 1.4f), 0.1f);
		}
		else
		{
			m_Transform.localScale = Vector3.Lerp (curScale, Vector3.one, 0.1f);
		}
	}

	public void StartSlowMotion()
	{
		m_SlowMotion = true;
	}

	public void StopSlowMotion()
	{
		m_SlowMotion = false;
	}

	public void GameOver()
	{
		InvokeRepeating ("WaitHandCloseCompleteToGameOver", 0.0f, 0.005f);
	}

	void WaitHandCloseCompleteToGameOver()
	{
		//要等手复原之后才能播放动画
		if (GameContext.handsStatus != EHandsStatus.NORMAL)
			return;
		// Cancelling first makes the rest run once, even though the poll repeats every 0.005 s.
		CancelInvoke ("WaitHandCloseCompleteToGameOver");
		UIManager.Instance.iceFrameUI.GameStop();
		//是否需要复活
		if (GameContext.reviveTimes == 0 && GameDataManager.Instance.Score >= 10 && AdManager.Instance.IsVideoReady())
		{
			UIManager.Instance.ShowUIWithNoHideCurrent (EUIType.REVIVE_UI);
		}
		else
		{
			GameContext.Reset ();
			GameContext.waitGameOver = true;
			SoundManager.Instance.GameOver();
			SceneManager.Instance.ClearScene();
			m_Animator.enabled = true;
			m_Animator.Play (m_AnimationName);
		}
	}

	/// <summary>
	/// 游戏结束动画完成回调
	/// </summary>
	public void GameOverAnimationComplete()
	{
		GameManager.Instance.EndGame ();
		m_Animator.enabled = false;
		GameContext.waitGameOver = false;
	}

	public void SceneGameOverMusic()
	{
		m_AudioSource.Play ();
	}
}
