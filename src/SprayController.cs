/*
 * Controls the insecticide spray used in fever mode. OnEnable slides the can in from
 * m_BirthPosition and clears m_FeverEnd when that tween completes. From then on, while Fire1 is
 * held and not over UI, FixedUpdate moves the can to the pointer, plays particles and sound, and
 * repeats HasMosquitoCanBeKill. FeverEnd sets the flag again and slides the can back, which halts
 * spraying and checks.
 */
using UnityEngine;

public class SprayController : MonoBehaviour
{
	Transform m_Transform;
	AudioSource m_AudioSource;
	CircleCollider2D m_Collider;
	[SerializeField]
	ParticleSystem m_ParticleSystem;
	[SerializeField]
	GameObject m_InsecticideDown;
	[SerializeField]
	GameObject m_InsecticideUp;
	[SerializeField]
	Transform m_BirthPosition;

	bool m_FeverEnd = true;

	void Awake()
	{
		m_Transform = gameObject.GetComponent<Transform>();
		m_AudioSource = gameObject.GetComponent<AudioSource>();
		m_Collider = gameObject.GetComponent<CircleCollider2D> ();
		m_InsecticideUp.SetActive (true);
		m_InsecticideDown.SetActive (false);
		m_ParticleSystem.Stop ();
	}

	void FixedUpdate()
	{
		// Until the entry tween finishes, or after FeverEnd, every step forces particles, sound
		// and kill checks off.
		if (m_FeverEnd) 
		{
			//防止fever模式已经结束仍然会检查碰撞
			CancelInvoke ("HasMosquitoCanBeKill");
			m_ParticleSystem.Stop();
			m_AudioSource.Stop();
		}
		else
		{
			//鼠标左键点击并且没有UI控件点击
			if (GameContext.inFever && Input.GetButton("Fire1") && !MosquitoUtils.IsPointerOverGameObject())
			{
				m_InsecticideUp.SetActive(false);
				m_InsecticideDown.SetActive(true);
				Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				//粒子位置的z坐标和mousePos一致，否则看不到粒子动画
				mousePos.z = m_Transform.position.z;
				m_Transform.position = mousePos;
				if (!m_ParticleSystem.isPlaying)
				{
					m_ParticleSystem.Play();
				}
				if (!m_AudioSource.isPlaying)
				{
					m_AudioSource.Play();
				}
				if (!IsInvoking("HasMosquitoCanBeKill"))
				{
					// The IsInvoking guard keeps a single repeating check running, instead of
					// stacking one per physics step.
					InvokeRepeating("HasMosquitoCanBeKill", 0, 0.01f);
				}
			}
			else
			{
				m_ParticleSystem.Stop();
				m_AudioSource.Stop();
				//关闭喷雾按钮后停止碰撞检查
				CancelInvoke("HasMosquitoCanBeKill");
				m_InsecticideUp.SetActive(true);
				m_InsecticideDown.SetActive(false);
			}
		}
	}

	//每次显示会播放动画，不显示时不会播放
	void OnEnable()
	{
		m_ParticleSystem.Stop ();
		m_AudioSource.Stop ();
		m_InsecticideUp.SetActive (true);
		m_InsecticideDown.SetActive (false);
		m_Transform.position = new Vector3 (0, -1.5f, 0);
		iTween.MoveFrom (gameObject, iTween.Hash ("position", m_BirthPosition.position, "time", 0.5f,
		                                          "oncomplete", "FadeInComplete", "oncompletetarget", gameObject));
	}

	void FadeInComplete()
	{
		m_FeverEnd = false;
	}

	void OnDisable()
	{
		m_ParticleSystem.Stop ();
		m_AudioSource.Stop ();
		CancelInvoke ("HasMosquitoCanBeKill");
	}

	public void FeverEnd()
	{
		m_FeverEnd = true;
		iTween.MoveTo (gameObject, iTween.Hash("position",m_BirthPosition.position,"time",0.5f));
	}

	//喷雾范围内是否有可杀死的蚊子
	void HasMosquitoCanBeKill()
	{
		Vector2 offset = m_Collider.offset;
		// The cast uses the collider's world centre and its unscaled radius. With a zero direction
		// it becomes an overlap test of that circle.
		Vector2 point = new Vector2 (m_Transform.position.x + offset.x, m_Transform.position.y + offset.y);
		RaycastHit2D[] raycastHit2Ds = Physics2D.CircleCastAll (point, m_Collider.radius, Vector2.zero);
		foreach (RaycastHit2D raycastHit in raycastHit2Ds)
		{
			GameObject go = raycastHit.transform.gameObject;
			//把该范围内的所有蚊子都杀死
			if (go.tag.Equals ("Mosquito")) 
			{
				// BeSprayed returns early for mosquitoes already dead, so repeated checks on a
				// falling body do nothing.
				go.GetComponent<MosquitoController>().BeSprayed();
			}
		}
	}
}
