/*
 * Passes collision hits to the shield material: the hit point in local space goes to _HitPosition,
 * and _HitTime is set to 500 and then counted down to 0.
 */
using UnityEngine;
 
namespace ValraTix
{
public class ForceShieldImpactDetection : MonoBehaviour
{
	float hitTime;
	Material mat;
 
	void Start()
	{
		mat = GetComponent<Renderer>().material;	
	}
 
	void Update()
	{
		if(hitTime > 0f)
		{
			// Drops by 1000 per second, so a hit fades out over half a second.
			hitTime -= Time.deltaTime*1000f;
			if(hitTime < 0f)
				hitTime = 0f;
			mat.SetFloat("_HitTime", hitTime);
		}
	}
 
	void OnCollisionEnter(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts)
		{
			mat.SetVector("_HitPosition", transform.InverseTransformPoint(contact.point));
			hitTime = 500f;
			mat.SetFloat("_HitTime", hitTime);
		}
	}
}
}
