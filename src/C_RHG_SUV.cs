/*
 * Moves a car body forward at a fixed speed between named trigger zones, handing control back and
 * forth between an Animator and scripted motion, and can spin four wheel transforms every physics
 * step. OnEnable, OnDisable and Start each put the car under the animator and record the body's
 * current position as its reset point. Entering SUV_START hands control to the script, and
 * SUV_FINISH stops the car, disables that trigger, resets the position and restores the animator.
 */
using UnityEngine;

public class C_RHG_SUV : MonoBehaviour
{
	[Header("Parts")]
	public Animator CarAnimator;

	public Transform CarBody;

	public Transform FL_Wheel;

	public Transform FR_Wheel;

	public Transform RL_Wheel;

	public Transform RR_Wheel;

	[Header("Target")]
	public Vector3 StartPosition;

	public bool Active = true;

	public bool RotateWheels = true;

	[Header("Settings")]
	[Range(0.01f, 180f)]
	public float MoveSpeed = 5f;

	[Range(1f, 1000f)]
	public float WheelSpeed = 5f;

	private void OnDisable()
	{
		this.Active = false;
		this.CarAnimator.enabled = true;
		this.StartPosition = this.CarBody.position;
	}

	private void OnEnable()
	{
		this.Active = false;
		this.CarAnimator.enabled = true;
		this.StartPosition = this.CarBody.position;
	}

	private void Start()
	{
		this.Active = false;
		this.CarAnimator.enabled = true;
		this.StartPosition = this.CarBody.position;
	}

	private void FixedUpdate()
	{
		if (this.RotateWheels)
		{
			// Rotate takes degrees, so WheelSpeed is degrees per second: 5 × 0.02 s = 0.1° per
			// step. Wheels spin even while Active is false.
			this.FL_Wheel.Rotate(Vector3.right, this.WheelSpeed * Time.fixedDeltaTime);
			this.FR_Wheel.Rotate(Vector3.right, this.WheelSpeed * Time.fixedDeltaTime);
			this.RL_Wheel.Rotate(Vector3.right, this.WheelSpeed * Time.fixedDeltaTime);
			this.RR_Wheel.Rotate(Vector3.right, this.WheelSpeed * Time.fixedDeltaTime);
		}
		if (!this.Active)
		{
			return;
		}
		// Translate defaults to local space, so the car moves along its own forward axis.
		this.CarBody.Translate(Vector3.forward * this.MoveSpeed * Time.fixedDeltaTime);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.name == "SUV_START")
		{
			this.CarAnimator.enabled = false;
			this.Active = true;
		}
		if (other.name == "SUV_FINISH")
		{
			this.Active = false;
			other.enabled = false;
			this.CarBody.position = this.StartPosition;
			this.CarAnimator.enabled = true;
		}
		if (other.name == "SUV_END")
		{
			// Unlike SUV_FINISH, this only resets the position and leaves Active and the animator
			// as they are.
			this.CarBody.position = this.StartPosition;
		}
	}
}
