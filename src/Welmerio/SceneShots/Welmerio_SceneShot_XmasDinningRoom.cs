using UnityEngine;
using Welmerio.Interaction;
using Welmerio.System;
using Welmerio.Player;

namespace Welmerio.SceneShots
{
    public class Welmerio_SceneShot_XmasDinningRoom : Welmerio_SceneShot
    {
        [Header("Characters")]
        public Transform AlexPos;
        public GameObject Nina;
        public GameObject Valentina;
        public GameObject Footprints;

        [Header("Doors")]
        public Welmerio_Door GrammaDoor;
        public Welmerio_Door GuestDoor, ArtRoom, Dinning, Living;

        [Header("Director")]
        public Cinemachine.CinemachineBrain Brain;
        public Cinemachine.PostFX.CinemachinePostFX PostFX;

        protected override void onStart()
        {
            Footprints.SetActive(false);
            Nina.SetActive(false);
            Valentina.SetActive(false);

            // Profile-level locks. Guest, grandma and living doors are unlocked again in onFinish,
            // but the art room stays locked.
            Welmerio_ProfileManager.Instance.LockDoor((int)ArtRoom.DoorID);
            Welmerio_ProfileManager.Instance.LockDoor((int)GuestDoor.DoorID);
            Welmerio_ProfileManager.Instance.LockDoor((int)GrammaDoor.DoorID);
            Welmerio_ProfileManager.Instance.LockDoor((int)Living.DoorID);
            // The dining room is unlocked by its DoorId, not through a Welmerio_Door like the others.
            Welmerio_ProfileManager.Instance.UnlockDoor((int)DoorId.HouseDinningRoom);
            voiceOverData = voiceOverManager.GetVoiceOverData().CUTSCENE_2a_Xmas_the_kitchen;

            // The door object itself is also unlocked, on top of the profile unlock above.
            Dinning.UnlockDoor();
        }

        public override void PlayShot()
        {
            base.PlayShot();

            Brain.enabled = true;
            PostFX.enabled = true;

            if (Welmerio_PlayerControl.Instance != null)
            {

                // The flashlight is stowed and switched off for the cutscene.
                if (Welmerio_PlayerControl.Instance.PStates.IsUsingFlashLight)
                {
                    Welmerio_PlayerControl.Instance.PFlashLight.StoreFlashLight();
                    Welmerio_PlayerControl.Instance.PFlashLight.TurnOffFlashlight();
                }

                Welmerio_PlayerControl.Instance.PComponents.PTransform.SetParent(AlexPos);
                Welmerio_PlayerControl.Instance.PComponents.PTransform.localPosition = Vector3.zero;
                Welmerio_PlayerControl.Instance.PComponents.PTransform.localRotation = Quaternion.Euler(Vector3.zero);
            }

            Nina.SetActive(true);
            Valentina.SetActive(true);
            Footprints.SetActive(true);
            AkSoundEngine.PostEvent("play_mx_house_cin_christmas_mom", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);
        }

        protected override void onFinish()
        {
            base.onFinish();
            ShotDirector.Stop();

            if (Welmerio_PlayerControl.Instance != null)
            {
                // The camera pieces are switched off only inside this player check.
                Brain.enabled = false;
                PostFX.enabled = false;

                Welmerio_PlayerControl.Instance.PComponents.PTransform.SetParent(null);

                // Mirrors the stowing in PlayShot: the flashlight is brought back and turned on
                // when the player state reports it in use.
                if (Welmerio_PlayerControl.Instance.PStates.IsUsingFlashLight)
                {
                    Welmerio_PlayerControl.Instance.PFlashLight.GetFlashLight();
                    Welmerio_PlayerControl.Instance.PFlashLight.TurnOnFlashLight();
                }
            }

            Welmerio_PlayerControl.Instance.PComponents.Camera.CameraObject.fieldOfView = 45f;

            Welmerio_ProfileManager.Instance.UnlockDoor((int)GuestDoor.DoorID);
            Welmerio_ProfileManager.Instance.UnlockDoor((int)GrammaDoor.DoorID);
            Welmerio_ProfileManager.Instance.UnlockDoor((int)Living.DoorID);

            // Only the two characters are destroyed; Footprints stays active after the scene.
            Destroy(Nina);
            Destroy(Valentina);

            systemStates.SetPlayingState();
            AkSoundEngine.PostEvent("stop_mx_house_cin_christmas_mom", Welmerio_PlayerControl.Instance.PComponents.Camera.gameObject);

            Destroy(this.gameObject, .1f);
        }

        /// <summary>
        /// Any collider tagged "Player" entering this trigger starts the shot.
        /// </summary>
        void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Player")
            {
                PlayShot();
            }
        }
    }
}
