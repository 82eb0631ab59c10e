using UnityEngine;

/// <summary>
/// On the main camera: follows the current hands during slow motion.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
    private Transform m_Transform;
    private Vector3 m_OriginPosition;
    private bool m_Follow;

    void Awake()
    {
        m_Transform = gameObject.GetComponent<Transform>();
    }

    public void StartFollow()
    {
        if (!m_Follow)
        {
            m_OriginPosition = m_Transform.position;
        }
        m_Follow = true;
    }

    /// <summary>
    /// Puts the camera back where it was before it followed.
    /// </summary>
    public void StopFollow()
    {
        if (m_Follow)
        {
            m_Transform.position = m_OriginPosition;
        }
        m_Follow = false;
    }

    void LateUpdate()
    {
        if (!m_Follow)
        {
            return;
        }
        GameObject hand = SceneManager.Instance.CurHand;
        if (hand == null)
        {
            return;
        }
        Vector3 pos = hand.transform.position;
        m_Transform.position = new Vector3(pos.x, pos.y, m_OriginPosition.z);
    }
}
