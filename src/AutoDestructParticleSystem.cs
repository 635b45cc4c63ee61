/*
 * Destroys its own game object once its particle system is no longer alive.
 */
using UnityEngine;

public class AutoDestructParticleSystem : MonoBehaviour
{
	private void LateUpdate()
	{
		if (!base.particleSystem.IsAlive())
		{
			Object.Destroy(base.gameObject);
		}
	}
}
