using UnityEngine;
using Welmerio.System;

namespace Welmerio.Scene
{
	/// <summary>
	/// Base for every scene event: the engine's Start, Update, OnTriggerEnter and OnDisable or
	/// OnDestroy reach the subclass through setupEvent, onUpdateEvent, onTriggerEnter and
	/// onDisableOrDestroy. onUpdateEvent runs only while Status is Running.
	/// </summary>
	public class Welmerio_SceneEvent : MonoBehaviour
	{
		/// <summary>
		/// Saved by value in the profile's EventsExcuted, so new ids go at the end.
		/// </summary>
		public enum EventId
		{
			ThePhoneCallStart,
			ThePhoneCallEnd,
			MessagesFromNina,
			NinaReplies
		}

		public enum EventStatus
		{
			Idle,
			Running
		}

		// -------------------------------------------------------------------
		// Basic
		// -------------------------------------------------------------------
		[Header("Basic Data")]
		public EventId Id;
		public EventStatus Status;

		protected Welmerio_ProfileManager profileManager;
		protected GameObject currentGO;

		/// <summary>
		/// True once the profile has recorded Id; false while no profile is loaded.
		/// </summary>
		public bool Executed
		{
			get
			{
				if (profileManager == null || profileManager.CurrentProfile == null)
					return false;

				return profileManager.IsEventExcuted(Id);
			}
		}

		// -------------------------------------------------------------------
		// Unity's Methods
		// -------------------------------------------------------------------
		private void Start()
		{
			profileManager = Welmerio_ProfileManager.Instance;
			currentGO = this.gameObject;
			this.setupEvent();
		}

		private void Update()
		{
			if (Status == EventStatus.Running)
				onUpdateEvent();
		}

		private void OnTriggerEnter(Collider other)
		{
			// Start has not run yet on an object that is still being built.
			if (profileManager == null)
				return;

			onTriggerEnter(other);
		}

		/// <summary>
		/// Destroying an active object sends both, so onDisableOrDestroy must bear a second call.
		/// </summary>
		private void OnDisable()
		{
			onDisableOrDestroy();
		}

		private void OnDestroy()
		{
			onDisableOrDestroy();
		}

		// -------------------------------------------------------------------
		// Protected's Methods
		// -------------------------------------------------------------------
		/// <summary>
		/// Records Id in the profile, so Executed reads true from now on.
		/// </summary>
		protected void executeEvent()
		{
			if (profileManager != null)
				profileManager.ExecuteEvent(Id);
		}

		protected virtual void setupEvent()
		{
		}

		protected virtual void onUpdateEvent()
		{
		}

		protected virtual void onTriggerEnter(Collider other)
		{
		}

		protected virtual void onDisableOrDestroy()
		{
		}
	}
}
