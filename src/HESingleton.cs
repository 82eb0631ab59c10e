using UnityEngine;

/// <summary>
/// Base of the scene's manager components: Instance is the live object of type T in the scene, found
/// once and kept; null when there is none or it was destroyed.
/// </summary>
public class HESingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<T>();
            }
            return m_Instance;
        }
    }
}
