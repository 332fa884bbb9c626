/*
 * Makes the object wander. Each frame it eases from its last position toward a target, and once
 * within 0.1 units it picks a new random target 0.7 to 4 units away, clamped on each axis to
 * within BoundingVolume of where it started.
 */
using System;
using UnityEngine;
 
public class SimpleMoveExample : MonoBehaviour {
	private Vector3 m_previous;
	private Vector3 m_target;
	private Vector3 m_originalPosition;
 
	public Vector3 BoundingVolume = new Vector3(3.0f, 1.0f, 3.0f);
	public float Speed = 10.0f;
 
	void Start () {
		m_originalPosition = transform.position;
		m_previous = transform.position;
		m_target = transform.position;
	}
 
	
	// Update is called once per frame
	void Update () {
		// Apply position to Transform
		transform.position = Vector3.Slerp(m_previous, m_target, UnityEngine.Time.deltaTime * Speed);
		// The next frame starts from here, so the object closes part of the remaining gap each
		// frame, by a share set by deltaTime*Speed, and slows as it nears the target.
		m_previous = transform.position;
 
		// Check if we need a new Lerp target
		float distancethis = Vector3.Distance( m_target, transform.position);
		if (distancethis < 0.1f) {
			// Generate a new Lerp target
			m_target = transform.position + UnityEngine.Random.onUnitSphere * UnityEngine.Random.Range(0.7f, 4.0f);
			// Clamping keeps targets inside the box: with BoundingVolume.x of 3 and a start x of
			// 0, a target x of 5 becomes 3.
			m_target.Set(
			    Mathf.Clamp(m_target.x, m_originalPosition.x - BoundingVolume.x, m_originalPosition.x + BoundingVolume.x),
			    Mathf.Clamp(m_target.y, m_originalPosition.y - BoundingVolume.y, m_originalPosition.y + BoundingVolume.y),
			    Mathf.Clamp(m_target.z, m_originalPosition.z - BoundingVolume.z, m_originalPosition.z + BoundingVolume.z));
		}
	}
}
