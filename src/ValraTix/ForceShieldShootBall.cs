/*
 * When the Start button is pressed, spawns a bullet rigidbody at this object and pushes it toward
 * the world point under the mouse, 10 units in front of the main camera.
 */
using UnityEngine;
 
namespace ValraTix
{
public class ForceShieldShootBall : MonoBehaviour {
	public Rigidbody bullet;
	public Transform origshoot;
	public float speed = 1000f;
 
	private float distance = 10f;
 
	void Update () {
		if (Input.GetButtonDown ("Start")) {
			var viewPortPosition = new Vector3(Input.mousePosition.x, Input.mousePosition.y, distance);
			viewPortPosition = Camera.main.ScreenToWorldPoint(viewPortPosition);
 
			Rigidbody bulletToRemember = Instantiate (bullet, transform.position, Quaternion.identity);
			bulletToRemember.transform.LookAt (viewPortPosition);
 
			// AddForce uses the default force mode, along the bullet's new forward direction,
			// scaled by speed.
			bulletToRemember.AddForce (bulletToRemember.transform.forward * speed);
		}
	}
}
}
