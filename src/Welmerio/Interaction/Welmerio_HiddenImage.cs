/*
 * Fades a renderer's material in while IsVisible is set and out otherwise. IsVisible is forced off
 * whenever the player is not using the amulet, and Show and Hide only set the flag for Update to
 * apply. The first time the image reaches full opacity, it is recorded in the profile manager
 * under this object's instance ID and a reveal sound plays. Start reads that record, so an image
 * already recorded is not reported again.
 */
using Welmerio.Player;
using Welmerio.System;
using UnityEngine;

namespace Welmerio.Interaction
{
	public class Welmerio_HiddenImage : MonoBehaviour
	{
		public bool IsVisible;

		private Transform _cTransform;

		private Renderer _renderer;

		private Material _material;

		private int _id;

		private bool alreadyVisualized;

		private void Start()
		{
			if (_cTransform == null)
			{
				_cTransform = base.transform;
			}
			_renderer = base.gameObject.GetComponent<Renderer>();
			_material = _renderer.material;
			// The GameObject instance ID is the key under which the profile records this image as
			// seen.
			_id = base.gameObject.GetInstanceID();
			checkVisualized();
		}

		private void OnDrawGizmos()
		{
			if (_cTransform == null)
			{
				_cTransform = base.transform;
			}
			Color color = Gizmos.color;
			Gizmos.color = Color.blue;
			Gizmos.DrawSphere(_cTransform.position, 0.1f);
			Gizmos.color = color;
		}

		private void Update()
		{
			// The amulet is checked every frame, so Show has no lasting effect unless the amulet
			// is in use.
			if (Welmerio_PlayerControl.Instance != null && !Welmerio_PlayerControl.Instance.PStates.IsUsingAmulet && IsVisible)
			{
				IsVisible = false;
			}
			if (!IsVisible)
			{
				if (_material.color.a > 0f)
				{
					Color color = _material.color;
					// Fades out at 5 per second, so full to clear takes 0.2 s.
					color.a -= Time.deltaTime * 5f;
					if (color.a < 0f)
					{
						color.a = 0f;
					}
					_material.color = color;
				}
			}
			if (IsVisible && _material.color.a < 1f)
			{
				Color color = _material.color;
				// Fades in at 2.2 per second, about 0.45 s from clear to full. The clamp to
				// exactly 1 lets the check below fire.
				color.a += Time.deltaTime * 2.2f;
				if (color.a > 1f)
				{
					color.a = 1f;
				}
				_material.color = color;
				if (color.a == 1f && !alreadyVisualized)
				{
					alreadyVisualized = true;
					Welmerio_ProfileManager.Instance.VisualizeHiddenImage(_id);
					AkSoundEngine.PostEvent("play_sx_int_text_reveal", base.gameObject);
				}
			}
		}

		private void checkVisualized()
		{
			if (Welmerio_ProfileManager.Instance != null)
			{
				alreadyVisualized = Welmerio_ProfileManager.Instance.VisualizedHiddenImage(_id);
			}
		}

		public void Show()
		{
			IsVisible = true;
		}

		public void Hide()
		{
			IsVisible = false;
		}
	}

}
