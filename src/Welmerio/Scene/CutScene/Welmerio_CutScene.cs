/*
 * Plays a scripted camera sequence. StartCutScene takes a camera transform and the player,
 * switches the game state to Cutscene and jumps to the first CameraPositionItem. Callers then move
 * through the shots with NextCameraPosition and end with FinishCutScene, which restores the
 * playing state, records CutSceneId in the current profile and removes the component. While a shot
 * is current, Update eases the camera toward that shot's PointB after its delay, and FixedUpdate
 * aims the camera at LookAt and adds Perlin-noise sway. Shortly after Start, a coroutine destroys
 * the whole GameObject if the profile already lists this CutSceneId, and currentCameraIndex is the
 * shared cursor that every per-frame method reads.
 */
using UnityEngine;
using System.Collections;
using Welmerio.Player;
using Welmerio.System;
using Welmerio.Interaction;
using Welmerio.Scene;

namespace Welmerio.Scene.CutScene
{
    /// <summary>
    /// One shot of the sequence, indexed by currentCameraIndex. If CameraPosition is null or
    /// StartWithPreviousCameraPosition is set, NextCameraPosition leaves the camera where the
    /// previous shot left it instead of snapping to this shot's transform.
    /// </summary>
    [global::System.Serializable]
    public class CameraPositionItem
    {
        public Transform CameraPosition;
        public bool StartWithPreviousCameraPosition;

        public Transform LookAt;

        [Header("HandHeld")]
        public bool UseHandHeld;

        /// <summary>
        /// Per-shot overrides for the sway. A value of 0 or less makes FixedUpdate fall back to the
        /// component-wide values captured in Start.
        /// </summary>
        public float SwaySpeed;
        public float SwayAmount;

        [Header("Mover camera de CameraPosition até o PointB")]
        public bool MoveCamera;
        public Transform PointB;
        public float MoveSpeed = 2f;
        /// <summary>
        /// Seconds Update waits, counted in moveCurrentDelay, before it starts moving toward
        /// PointB. A value of 0 starts the move at once.
        /// </summary>
        public float MoveDelay;

        [Header("Target Depth of Field")]
        public Transform TargetDOF;
       
        /// <summary>
        /// Elapsed delay for this shot. This class only ever increases it, so once it reaches
        /// MoveDelay the wait is not repeated.
        /// </summary>
        [HideInInspector]
        public float moveCurrentDelay;
       

    }


    public class Welmerio_CutScene : MonoBehaviour
    {
        public Transform PlayerStartPosition;
        [Header("Array de posições da câmera")]
        public CameraPositionItem[] CameraPositions;


        [Header("SFX ou Música para início da CutScene (MCamera)")]
        public AudioClip StartAudio;

        [Header("SFX ou Música para fim da CutScene (MCamera)")]
        public AudioClip EndAudio;

        public bool IsRunning;

        /// <summary>
        /// -1 means no shot is selected, so Update and FixedUpdate do nothing until the
        /// NextCameraPosition call in StartCutScene brings it to 0.
        /// </summary>
        private int currentCameraIndex = -1;

        private Transform cameraTransform;

        private Welmerio_PlayerControl playerControl;

        /// <summary>
        /// Baseline sway values copied in Start, so a shot without its own override restores them
        /// after an earlier shot changed the public fields.
        /// </summary>
        private float swaySpeed_Original;
        private float swayAmount_Original;

        /// <summary>
        /// The sway rotation applied last frame. HandHeldCamera keeps it so it can remove the old
        /// offset before adding a new one, which stops offsets from piling up. NextCameraPosition
        /// resets it to identity whenever it snaps the camera.
        /// </summary>
        private Quaternion handHeldSwayRotation = Quaternion.identity;

        private bool finished = false;
        private bool started = false;

        [Range(-1, 1)]
        public float HandHeldCamera_TrackingBias = 0;

        public float HandHeldCamera_SwaySpeed = 0.5f;
        public float HandHeldCamera_BaseSwayAmount = 0.5f;
        public float HandHeldCamera_TrackingSwayAmount = 0.5f;

        public bool SaveCutsceneAfterFinished = true;

        public bool StopStartAudioAfterCutScene = true ; //Por padrão se ouvir a música terminar tudo tbm


        /// <summary>
        /// CheckVisualizedCutScenes skips only ids above -2 and sets the id to -2 once the scene is
        /// found in the profile.
        /// </summary>
        [Header("Identificador da CutScene")]
        public int CutSceneId = 1;




        public int CurrentIndex
        {
            get { return currentCameraIndex; }
        }


        public bool IsFinished
        {
            get { return finished; }

        }



        private void Start()
        {
            swaySpeed_Original = HandHeldCamera_SwaySpeed;
            swayAmount_Original = HandHeldCamera_BaseSwayAmount;

            StartCoroutine(CheckVisualizedCutScenes());
        }

        /// <summary>
        /// Waits 0.1 s before reading the profile. If the profile contains CutSceneId, the scene is
        /// marked finished and its GameObject is destroyed, so it never plays.
        /// </summary>
        IEnumerator CheckVisualizedCutScenes()
        {

            //Se o cara já viu esse CUT antes e ele tiver marcado o ID que ele ja viu, então não execute e se destroya
            yield return new WaitForSeconds(0.1f);
            if (CutSceneId > -2 && Welmerio_ProfileManager.Instance != null && Welmerio_ProfileManager.Instance.CurrentProfile != null && Welmerio_ProfileManager.Instance.CurrentProfile.CutScenes.Contains(CutSceneId))
            {
                finished = true;
                CutSceneId = -2; //Colocar ID para não executar novamente
                Destroy(this.gameObject);
                yield break;
            }
        }

        private void FixedUpdate()
        {
            // Runs only between StartCutScene and FinishCutScene, and only once a shot is
            // selected. In FixedUpdate, Time.deltaTime gives the fixed timestep.
            if (started && !finished && currentCameraIndex > -1)
            {
                if (CameraPositions[currentCameraIndex] != null && CameraPositions[currentCameraIndex].CameraPosition != null)
                {
                    if (CameraPositions[currentCameraIndex].LookAt != null)
                        cameraTransform.LookAt(CameraPositions[currentCameraIndex].LookAt);

                    if (CameraPositions[currentCameraIndex].UseHandHeld)
                    {
                        // Re-evaluated every tick, so a shot without an override puts back the
                        // baseline that an earlier shot replaced.
                        if (CameraPositions[currentCameraIndex].SwaySpeed > 0)
                            HandHeldCamera_SwaySpeed = CameraPositions[currentCameraIndex].SwaySpeed;
                        else
                            HandHeldCamera_SwaySpeed = swaySpeed_Original;

                        if (CameraPositions[currentCameraIndex].SwayAmount > 0)
                            HandHeldCamera_BaseSwayAmount = CameraPositions[currentCameraIndex].SwayAmount;
                        else
                            HandHeldCamera_BaseSwayAmount = swayAmount_Original;

                        HandHeldCamera(Time.deltaTime);
                    }
                }

            }
        }

        // Update is called once per frame
        void Update()
        {
            // Unlike FixedUpdate, this does not check finished, so movement toward PointB
            // continues until the component is actually destroyed.
            if (started && currentCameraIndex > -1 && CameraPositions[currentCameraIndex] != null)
            {
                if(CameraPositions[currentCameraIndex].MoveCamera && CameraPositions[currentCameraIndex].PointB != null)
                {
                    // Returns early for the whole frame while the delay is still accumulating, so
                    // neither rotation nor position moves during that time.
                    if (CameraPositions[currentCameraIndex].MoveDelay > 0 && CameraPositions[currentCameraIndex].moveCurrentDelay < CameraPositions[currentCameraIndex].MoveDelay)
                    {
                        CameraPositions[currentCameraIndex].moveCurrentDelay += Time.deltaTime;
                        return;
                    }
                    
                    
                    Vector3 targetCameraPosition_b = CameraPositions[currentCameraIndex].PointB.position;
                    Quaternion targetCameraRotation_b = CameraPositions[currentCameraIndex].PointB.rotation;

                    // Lerp with t = deltaTime × MoveSpeed covers a fixed fraction of the remaining
                    // gap each frame, so the camera slows as it nears PointB. At 60 fps with
                    // MoveSpeed 2, t ≈ 0.033, which is about 3.3% of what is left per frame.
                    if (targetCameraRotation_b != cameraTransform.rotation || cameraTransform.position != targetCameraPosition_b)
                    {
                        //Controlar SlerpTime e Target
                        cameraTransform.rotation = Quaternion.Lerp(cameraTransform.rotation, targetCameraRotation_b, Time.deltaTime * CameraPositions[currentCameraIndex].MoveSpeed);
                        cameraTransform.position = Vector3.Lerp(cameraTransform.position, targetCameraPosition_b, Time.deltaTime * CameraPositions[currentCameraIndex].MoveSpeed);
                    }
                }
            }
        }

        /// <summary>
        /// Samples Perlin noise at two points in time, the second offset by 100, and centres each
        /// sample on 0 by subtracting 0.5. The result is scaled by BaseSwayAmount and used as pitch
        /// and yaw in degrees. Example: a sample of 0.8 with an amount of 0.5 gives (0.8 − 0.5) ×
        /// 0.5 = 0.15°.
        /// </summary>
        void HandHeldCamera(float deltaTime)
        {

            // Perlin noise for camera shake.
            var tempPerlin = (Mathf.PerlinNoise(0f, Time.time * HandHeldCamera_SwaySpeed) - 0.5f);
            var tempPerlin2 = (Mathf.PerlinNoise(0f, Time.time * HandHeldCamera_SwaySpeed + 100f) - 0.5f);

            tempPerlin = tempPerlin * HandHeldCamera_BaseSwayAmount;
            tempPerlin2 = tempPerlin2 * HandHeldCamera_BaseSwayAmount;

            // Add a bias to the y axis noise (to favour up and downward motion) then multiply both axes by trackingSwayAmount 
            var verticalTrackingNoise = (Mathf.PerlinNoise(0f, Time.time * HandHeldCamera_SwaySpeed) - 0.5f) + HandHeldCamera_TrackingBias;
            var horizontalTrackingNoise = (Mathf.PerlinNoise(0f, Time.time * HandHeldCamera_SwaySpeed + 100f) - 0.5f) + HandHeldCamera_TrackingBias;

            // With a player, the tracking term is scaled by TrackingSwayAmount/100, and the
            // vertical term is negated. For example, 0.5 × 0.01 × 0.2 = 0.001°. Without a player
            // both terms are multiplied by 0, which leaves only the base sway.
            if (playerControl != null)
            {
                verticalTrackingNoise = (-HandHeldCamera_TrackingSwayAmount * 0.01f) * verticalTrackingNoise;
                horizontalTrackingNoise = (HandHeldCamera_TrackingSwayAmount * 0.01f) * horizontalTrackingNoise;
            }
            else
            {
                verticalTrackingNoise = (-HandHeldCamera_TrackingSwayAmount * 0) * verticalTrackingNoise;
                horizontalTrackingNoise = (HandHeldCamera_TrackingSwayAmount * 0) * horizontalTrackingNoise;
            }

            // When a LookAt target exists, FixedUpdate has just reset the rotation with LookAt, so
            // last frame's sway is already gone. Otherwise it is removed here by multiplying by
            // its inverse.
            if (CameraPositions[currentCameraIndex].LookAt == null)
                cameraTransform.rotation = cameraTransform.rotation * Quaternion.Inverse(handHeldSwayRotation);
            handHeldSwayRotation = Quaternion.Euler(tempPerlin + verticalTrackingNoise, tempPerlin2 + horizontalTrackingNoise, 0);
            cameraTransform.rotation = cameraTransform.rotation * handHeldSwayRotation;
        }



        /// <summary>
        /// cameraTransform must be assigned before NextCameraPosition runs, because that call
        /// writes the first shot's pose into it.
        /// </summary>
        public void StartCutScene(Transform cameraT, Welmerio_PlayerControl player)
        {
            Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Cutscene);
            finished = false;

            IsRunning = true;
            started = true;
            // Reset to -1 so that NextCameraPosition selects index 0 and snaps to the first shot.
            currentCameraIndex = -1;

            playerControl = player;
            cameraTransform = cameraT;

            NextCameraPosition();

            if (StartAudio != null)
            {

            }
        }

        /// <summary>
        /// finished stops FixedUpdate at once. Destroy(this, 0.5f) removes only this component,
        /// half a second later, and leaves the GameObject in place.
        /// </summary>
        public void FinishCutScene()
        {
            Welmerio_SystemStates.Instance.SetPlayingState();

            IsRunning = false;
            if (EndAudio != null)
            {

            }

            if (SaveCutsceneAfterFinished && Welmerio_ProfileManager.Instance != null && Welmerio_ProfileManager.Instance.CurrentProfile != null)
            {
                Welmerio_ProfileManager.Instance.CollectCutscene(CutSceneId);
            }

            finished = true;
            Destroy(this, 0.5f);
        }

        /// <summary>
        /// Always increments the index. The camera snaps only when the next item exists, has a
        /// CameraPosition and is not flagged StartWithPreviousCameraPosition. Example: with 3 items
        /// at index 2, nextIndex 3 fails the bound check, nothing moves, and the index becomes 3.
        /// </summary>
        public void NextCameraPosition()
        {
            int nextIndex = currentCameraIndex + 1;
            if (CameraPositions.Length > currentCameraIndex && nextIndex < CameraPositions.Length)
            {
                if (CameraPositions[nextIndex] != null && CameraPositions[nextIndex].CameraPosition != null && !CameraPositions[nextIndex].StartWithPreviousCameraPosition)
                {
                    cameraTransform.rotation = CameraPositions[nextIndex].CameraPosition.rotation;
                    cameraTransform.position = CameraPositions[nextIndex].CameraPosition.position;
                    // Clears the stored sway, so HandHeldCamera does not undo an offset that was
                    // never applied to the new pose.
                    handHeldSwayRotation = Quaternion.identity;
                }
            }

            currentCameraIndex++;
        }
    }
}
