/*
 * Fires one projectile per Space press, at most once a second: Update sets the shoot flag, spawns
 * and launches the projectile, and a one-second Invoke of stopShoot clears the flag again. Each
 * shot is aimed from the launch point toward the target, tilted by ShootAdjustment, and given a
 * velocity of Force along its new forward.
 */
using UnityEngine;

public class ProjectileTest : MonoBehaviour 
{
	public Transform Target; 
	public Transform LauchPosition;
	public Vector3 ShootAdjustment;

	[Header ("VFX")]
	public GameObject Projectile;
	bool shoot;

	[Header ("Shoot")]
	public float Force = 10f;

	void Start () {
	
	}
	
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Space) && !shoot)
		{
			shoot = true;
			shootProjectile();
			Invoke("stopShoot",1f);
		}
	}

	void stopShoot()
	{
		shoot = false;
	}

	void shootProjectile()
	{
		GameObject _projectile = Instantiate(Projectile);
		Transform _transform = _projectile.transform; 
		_transform.position = LauchPosition.position;
		_transform.rotation = LauchPosition.rotation;
		Rigidbody _rigidBody = _projectile.GetComponent<Rigidbody>();

		Vector3 dir = (Target.position - LauchPosition.position).normalized;
		_transform.forward = dir;
		// The Euler offset is applied after aiming, so it tilts the shot relative to the line
		// toward the target rather than relative to the launch point's own rotation.
		_transform.rotation = _transform.rotation * Quaternion.Euler(ShootAdjustment);

		_rigidBody.velocity = _transform.forward * Force;
	}
}
