/*
 * Destroys its game object lifetime seconds after it starts.
 */
using UnityEngine;
 
namespace ValraTix
{
public class ForceShieldDestroyBall : MonoBehaviour
{
	public float lifetime = 5f;
	void Start()
	{
		Destroy(gameObject, lifetime);	
	}
}
}
