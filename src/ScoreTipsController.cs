/*
 * Removes its own game object when its Destroy method is called.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class ScoreTipsController : MonoBehaviour
{
	void Destroy()
	{
		Object.Destroy (gameObject);
	}

}
