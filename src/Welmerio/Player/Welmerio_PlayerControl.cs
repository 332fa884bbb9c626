/*
 * Drives the controllable player character each frame on top of the inherited PComponents,
 * PStates, PFlashLight and PAmulet state. Awake registers the singleton, Start collects sibling
 * components and humanoid bones, and delayedStart runs 0.2 seconds later to read the system-state
 * and profile singletons. Update follows a fixed order: derive control from the global game state,
 * handle input, decide which IK parts are on, then ease animator layer weights, look-at weights
 * and hand-effector weights toward those decisions. LateUpdate runs after the animator and turns
 * the body toward the camera, aims the amulet pointer and drives the eyes. The _event methods take
 * a stage number from animation clips and switch target matching, hand IK, doors, the amulet
 * cutscene and glyph unlocking at fixed points of each clip.
 */
using Welmerio.Common;
using Welmerio.IGUI;
using Welmerio.Interaction;
using Welmerio.Scene.CutScene;
using Welmerio.System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using RootMotion.FinalIK;

namespace Welmerio.Player
{
    [DisallowMultipleComponent()]
    public class Welmerio_PlayerControl : Welmerio_Player
    {

        /// <summary>
        /// Set in Awake. If an instance already exists, its whole GameObject is destroyed, so the
        /// most recently woken controller is the one that stays.
        /// </summary>
        public static Welmerio_PlayerControl Instance;

        /// <summary>
        /// Filled lazily in delayedStart and Update. Update does nothing until it is found, and
        /// StartSitted, WaitInputToGetUp and updateIkStates read it without a null check.
        /// </summary>
        private Welmerio_SystemStates SStates = null;

        /// <summary>
        /// Recomputed at the start of every Update: true only while the global state is Playing.
        /// </summary>
        private bool _canControl = false;
        /// <summary>
        /// Requests for the action hand IK. updateLayers fades the matching effector weight toward
        /// 1 at speed 2 while a flag is set, and toward 0 at speed 1.1 while it is clear.
        /// </summary>
        private bool _doActionIkLHand = false;
        private bool _doActionIkRHand = false;
        /// <summary>
        /// Effector targets. updateLayers hands one to the solver only while its weight is above
        /// zero and the transform is not null, so clearing a target leaves the solver's last target
        /// in place.
        /// </summary>
        private Transform _ikLHandPosition;
        private Transform _ikRHandPosition;
        /// <summary>
        /// Current effector position weights, stepped each frame by setLayerWeight and written
        /// straight to the full-body solver.
        /// </summary>
        private float _ikLHandWeight = 0f;
        private float _ikRHandWeight = 0f;

        /// <summary>
        /// While _doMatchTarget is set, updateAnimationStates pulls the character toward this pose
        /// every frame. The target's height is replaced by the player's own height, so only the
        /// horizontal position and the rotation are matched.
        /// </summary>
        private Vector3 _matchTargetPosition;
        private Quaternion _matchTargetRotation;
        private bool _doMatchTarget = false;
        const float invertedPI = 0.3183f;  

        /// <summary>
        /// Used by checkObjAheadWithFlashlight. An obstacle hit 0.6 units ahead gives 2 - 1.67 ×
        /// 0.6 ≈ 1.0 for the AvoidObstacle parameter, and one about 1.2 units ahead gives roughly
        /// 0.
        /// </summary>
        const float aimDistFactor = 1.67f;

        /// <summary>
        /// shakeFLTimeOut is the delay restored after each finished shake. The timer starts at 3,
        /// so the first shake can come after 3 seconds of light noise. Later shakes wait 4 seconds
        /// of noise.
        /// </summary>
        const float shakeFLTimeOut = 4f;
        private float shakeFlashlightTimer = 3f;

        /// <summary>
        /// Stored by StartCutsceneGetTheAmulet and read by the stages of _eventCutSceneGetAmulet,
        /// so that call has to come before the cutscene clip fires its events.
        /// </summary>
        private Welmerio_CutScene _cutsceneObject = null;
        private Welmerio_PickableObject _cutscenePickObject = null;

        /// <summary>
        /// lookAtTarget is a helper transform created on first use in processHeadLookAt. It glides
        /// toward lookAtTargetPos instead of jumping there.
        /// </summary>
        private Transform lookAtTarget;
        private Vector3 lookAtTargetPos;

        /// <summary>
        /// Seconds spent opening a door or off the ground, counted by checkIfTakingTooLong and
        /// reset when neither applies or after 6 seconds.
        /// </summary>
        private float elapsedTimeForTask = 0f;
        /// <summary>
        /// Eased weights for animator layer 1 (upper body), layer 2 (upper-body override) and
        /// layers 3 and 4 (right arm, which share one value).
        /// </summary>
        private float _upperBodyLayerWg = 0f;
        private float _upperBodyLayerOverWg = 0f;
        private float _rightArmLayerWg = 0f;

        /// <summary>
        /// The force flags are held by sitting, getting up and flashlight shaking. updateIkStates
        /// turns them into the three _do flags each frame while playing.
        /// </summary>
        private bool _forceBodyHeadIkOff = false;
        private bool _forceRightHandIkOff = false;
        private bool _doHeadLookIk = true;
        private bool _doHandLookIk = true;
        private bool _doBodyIk = true;


        /// <summary>
        /// Set by processHeadLookAt. While true, upperBodyRotation eases the look parameters back
        /// to zero and the head looks at the camera.
        /// </summary>
        private bool isCameraInFront = false;
        /// <summary>
        /// Last vertical look value that was not NaN, returned by GetLookY.
        /// </summary>
        private float aimLookY = 0f;

        private Transform RightHand = null;

        /// <summary>
        /// AFK idle counter in seconds, reset by PlayerUsedInput. playedAFKMusic guards the music
        /// so it plays only once per idle spell.
        /// </summary>
        private bool playedAFKMusic = false;
        private float lastTimePlayerAnyInput = 0f;


        /// <summary>
        /// breathingTimer counts continuous running time. playedBreathing remembers whether the
        /// breathing loop is playing, so that stop is posted only after a play.
        /// </summary>
        private bool playedBreathing = false;
        private float breathingTimer = 0f;

        /// <summary>
        /// Zero means unset: the first call of lateCharSpineRotationAdjustment snaps to the clamped
        /// angle, and later calls ease toward it.
        /// </summary>
        private float spineVertRot = 0f;

        /// <summary>
        /// One cached two-second wait, reused by waitToGetUp so each call does not create a new
        /// one.
        /// </summary>
        private WaitForSeconds twoSeconds = new WaitForSeconds(2f);

        public bool CanControl
        {
            get { return _canControl; }
        }

        void Start()
        {

            // Everything here reads components on the same GameObject. The camera singleton may
            // still be null now, which delayedStart covers.
            GameObject pGO = this.gameObject;

            PComponents.PlayerGO = pGO;
            PComponents.Animator = pGO.GetComponent<Animator>();
            PComponents.Camera = Welmerio_PlayerCamera.Instance;

            PActions = pGO.GetComponent<Welmerio_PlayerActions>();
            PPhysics = pGO.GetComponent<Welmerio_PlayerPhysics>();
            PFlashLight = pGO.GetComponent<Welmerio_PlayerFlashlight>();
            PAmulet = pGO.GetComponent<Welmerio_PlayerAmulet>();
            PDamage = pGO.GetComponent<Welmerio_PlayerDamage>();
            PComponents.PInput = pGO.GetComponent<Welmerio_PlayerInput>();

           
            PComponents.Collider = pGO.GetComponent<CapsuleCollider>();
            PComponents.RigidBody = pGO.GetComponent<Rigidbody>();
            PComponents.LookAt = pGO.GetComponent<LookAtIK>();
            PComponents.FBBIK = pGO.GetComponent<FullBodyBipedIK>();
            PComponents.Grounder = pGO.GetComponent<GrounderFBBIK>();
            PComponents.PTransform = pGO.transform;
            // Spine holds the chest bone, not the lower spine bone. Pelvis holds the hips bone.
            PComponents.Head = PComponents.Animator.GetBoneTransform(HumanBodyBones.Head);
            PComponents.Spine = PComponents.Animator.GetBoneTransform(HumanBodyBones.Chest);
            PComponents.Pelvis = PComponents.Animator.GetBoneTransform(HumanBodyBones.Hips);

            // Eye setup records the eyes' rest rotations, so it has to run before updateRandomEyes
            // first moves them.
            if(PEyes.Enabled)
            {
                setupRandomEyes();
            }

            // delayedStart is invoked by its name as a string, so renaming that method silently
            // stops the rest of the setup. It reads other singletons and the profile, which is why
            // that work is deferred.
            Invoke("delayedStart", 0.2f);
        }

        void delayedStart()
        {

            if (SStates == null)
            {
                SStates = Welmerio_SystemStates.Instance;
            }
            if (PComponents.Camera == null)
            {
                PComponents.Camera = Welmerio_PlayerCamera.Instance;
            }
            Profile = Welmerio_ProfileManager.Instance;

            // The backpack is always shown and the amulet always hidden at load. The amulet is
            // shown later through PAmulet.
            PBackPack.BackackGO.SetActive(true);
            if (PAmulet.AmuletGO != null)
            {
                PAmulet.AmuletGO.SetActive(false);
            }

            // Without the flashlight collected, the light object is hidden and its energy is set
            // to 0.25. Otherwise the saved energy is restored from the profile.
            if (!Profile.CollectedObject(Welmerio_Object.Id.Flashlight))
            {
                PFlashLight.FLightGO.SetActive(false);
                PFlashLight.CurrentEnergy = 0.25f;
            }
            else
            {
                PFlashLight.FLightGO.SetActive(true);
                PFlashLight.CurrentEnergy = Profile.CurrentProfile.FlahsLightCurrentEnergy;
            }

            PStates.CanRun = false;

            if (Welmerio_ProfileManager.Instance.CurrentProfile.TotalSaves > 1)
            {
                PStates.CanRun = true;
            }

            // A sitting start happens only in the D_House scene on a profile with no saves that
            // has not yet collected the amulet.
            if (Welmerio_SystemStates.Instance.CurrentScene == Welmerio_SystemStates.Scenes.D_House)
            {
                if (Welmerio_ProfileManager.Instance.CurrentProfile.TotalSaves == 0)
                {
                    if (!Welmerio_ProfileManager.Instance.CollectedObject(Welmerio_Object.Id.OldGodsAmulet))
                    {
                        PStates.IsSitted = true;
                    }
                }

            }

            // Rotation is frozen in physics because this class sets the facing itself through
            // processCharacterRotation and match targeting.
            PComponents.RigidBody.constraints = RigidbodyConstraints.FreezeRotation;

            // Movement flags set for every load: running off, jogging on, not dead and not dying.
            PStates.CanRun = false;
            PStates.CanJog = true;
            PStates.IsDead = false;
            PStates.IsDying = false;

            // StartSitted calls SStates, which is assigned at the top of this method, so it must
            // stay below that assignment.
            if (PStates.IsSitted)
            {
                StartSitted();
            }
        }

        void Awake()
        {
            if (Instance != null)
            {
                Destroy(Instance.gameObject);
            }
            Instance = this;


            // Every renderer under the player is cached once here for RenderPlayerOnOff. Renderers
            // added later are not included.
            PlayerMeshRenderer = this.gameObject.GetComponentsInChildren<Renderer>();
        }

        void Update()
        {
            // Retries every frame until the system-state singleton exists, because delayedStart
            // may not have run yet.
            if (SStates == null)
            {
                SStates = Welmerio_SystemStates.Instance;
            }

            if (SStates == null)
            {
                return;
            }

            if (SStates.CurrentState == Welmerio_SystemStates.GameState.Playing)
            {
                _canControl = true;

            }
            else
            {
                _canControl = false;
            }

            // Animator speed 0 freezes the pose in the pause menu. It is only raised back to 1
            // when below 1, so a higher speed set elsewhere is kept.
            if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.PauseMenu)
            {
                PComponents.Animator.speed = 0;
            }
            else
            {
                if (PComponents.Animator.speed < 1)
                {
                    PComponents.Animator.speed = 1;
                }
            }

            if (PComponents.PInput != null)
            {
                // Input is read before the IK and animation steps below, so they react to this
                // frame's input. Once dead, no input is handled.
                if (!PStates.IsDead)
                {
                    PComponents.PInput.HandleInput();
                }

            }

            // updateIkStates sets the _do flags and updateLayers turns them into weights, so the
            // order matters. updateAnimationStates sits between them and can switch hand look IK
            // back on.
            updateIkStates();
            isItTimeToShakeFlashlight();
            updateAnimationStates();
            updateLayers();
            checkPlayerAFK();

            checkPlayerBreathing();

        }

        private void OnAnimatorIK(int layerIndex)
        {
            // Runs in the animator's IK pass. The right hand is rotated toward the camera's aim
            // target only while the flashlight is in use and hand look IK is on.
            if (PStates.IsUsingFlashLight && _doHandLookIk && PComponents.Camera.AimTarget != null)
            {
                Vector3 targetPos = PComponents.Camera.AimTarget.position;
                Vector3 rPos = PComponents.Animator.GetBoneTransform(HumanBodyBones.RightHand).position;
                Vector3 direction = targetPos - rPos;

                Quaternion rot = Quaternion.LookRotation(direction);
                // Copied before the right-hand offset is applied, so the left hand starts from the
                // plain look rotation and only gets its own adjustment.
                Quaternion lrot = rot;

                Vector3 vAdj = PComponents.RightHandFlashAdj;

                // The amulet pose uses a different right-hand offset than the plain flashlight
                // pose.
                if (PStates.IsUsingAmulet)
                {
                    vAdj = PComponents.RightHandAmuletAdj;
                }

                rot *= Quaternion.Euler(vAdj);
                PComponents.Animator.SetIKRotation(AvatarIKGoal.RightHand, rot);
                PComponents.Animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1f);


                // With the amulet, the left hand is fully pinned to LeftHandIkTarget's position
                // and given the look rotation.
                if (PStates.IsUsingAmulet)
                {

                    lrot *= Quaternion.Euler(PComponents.LeftHandAdjustment);
                    PComponents.Animator.SetIKPosition(AvatarIKGoal.LeftHand, PComponents.LeftHandIkTarget.position);
                    PComponents.Animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
                    PComponents.Animator.SetIKRotation(AvatarIKGoal.LeftHand, lrot);
                    PComponents.Animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1f);
                }
            }
        }


        void LateUpdate()
        {
            // No late adjustments while dead or dying. The animator pose is left as it is.
            if (PStates.IsDead || PStates.IsDying)
            {
                return;
            }

            // The amulet's pointer transform is turned toward the aim target every frame, whether
            // or not the amulet is in use.
            Vector3 targetPos = PComponents.Camera.AimTarget.position;
            Vector3 direction = targetPos - PComponents.AmuletDirection.position;
            Quaternion rot = Quaternion.LookRotation(direction);
            PComponents.AmuletDirection.rotation = rot;

            if (PStates.IsUsingFlashLight && !PStates.IsRecivingDamage && CanControl)
            {
                lateCharRotationAdjustment();
            }

            // Runs after the animator, so the stored eye rotations override whatever the clips set
            // for the eyes.
            updateRandomEyes();


        }

        private void checkPlayerBreathing()
        {
            // Leaving Playing stops a running breathing sound but keeps breathingTimer. Breathing
            // can restart as soon as running resumes in Playing.
            if ((Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing))
            {
                if (playedBreathing)
                {
                    playedBreathing = false;
                    AkSoundEngine.PostEvent("stop_vx_alex_wild_medium_breathing", this.gameObject);
                }

                return;
            }
            
            if(PStates.IsRunning)
            {
                // Breathing starts after 8 seconds of unbroken running, which is about 480 frames
                // at 60 fps.
                if (!playedBreathing && breathingTimer >= 8)
                {
                    playedBreathing = true;
                    AkSoundEngine.PostEvent("play_vx_alex_wild_medium_breathing", this.gameObject);
                }

                // The timer stops growing at about 9 seconds, so it does not grow without end on
                // long runs.
                if(breathingTimer < 9)
                {
                    breathingTimer += Time.deltaTime;
                }

            }
            else
            {
                // Any pause in running resets the count, and the breathing stops at once.
                breathingTimer = 0f;
                
                if(playedBreathing)
                {
                    playedBreathing = false;
                    AkSoundEngine.PostEvent("stop_vx_alex_wild_medium_breathing", this.gameObject);
                }
            }
        }
        public void PlayerUsedInput()
        {
            // Resetting to zero makes checkPlayerAFK stop the AFK music on its next run if it was
            // playing.
            lastTimePlayerAnyInput = 0;
        }

        private void checkPlayerAFK()
        {
            // The counter advances only while Playing and before the AFK music starts. After that
            // it stays frozen at 60 or more until PlayerUsedInput resets it.
            if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing && !playedAFKMusic)
            {
                lastTimePlayerAnyInput += Time.deltaTime;
            }

            // After 60 seconds the music plays on the camera object and a sigh plays on the
            // player, once per idle spell.
            if (lastTimePlayerAnyInput >= 60)
            {
                if (!playedAFKMusic)
                {
                    playedAFKMusic = true;
                    AkSoundEngine.PostEvent("play_mx_universal_sti_player_afk_a", PComponents.Camera.gameObject);
                    AkSoundEngine.PostEvent("play_vx_alex_wild_sigh", this.gameObject);
                }

            }
            else
            {
                if (playedAFKMusic)
                {
                    playedAFKMusic = false;
                    AkSoundEngine.PostEvent("stop_mx_universal_sti_player_afk_a", PComponents.Camera.gameObject);
                }
            }
        }

        private void updateIkStates()
        {
            // In Playing, body and head IK follow _forceBodyHeadIkOff, and hand look IK follows
            // _forceRightHandIkOff in both branches.
            if (SStates.CurrentState == Welmerio_SystemStates.GameState.Playing)
            {
                if (!_forceBodyHeadIkOff)
                {
                    _doBodyIk = true;
                    _doHeadLookIk = true;

                    if (!_forceRightHandIkOff)
                    {
                        _doHandLookIk = true;
                    }
                    else
                    {
                        _doHandLookIk = false;
                    }

                }
                else
                {
                    if (!_forceRightHandIkOff)
                    {
                        _doHandLookIk = true;
                    }
                    else
                    {
                        _doHandLookIk = false;
                    }

                    _doBodyIk = false;
                    _doHeadLookIk = false;
                }

            }
            else if (SStates.CurrentState == Welmerio_SystemStates.GameState.Cutscene ||
                    SStates.CurrentState == Welmerio_SystemStates.GameState.Puzzle ||
                    SStates.CurrentState == Welmerio_SystemStates.GameState.ShowItem ||
                    SStates.CurrentState == Welmerio_SystemStates.GameState.Dying ||
                    SStates.CurrentState == Welmerio_SystemStates.GameState.Action ||
                    SStates.CurrentState == Welmerio_SystemStates.GameState.Glyphs)

            {
                // States not in this list, such as the pause menu, leave all three flags as they
                // were.
                _doHandLookIk = false;
                _doBodyIk = false;
                _doHeadLookIk = false;
            }

        }

        private void updateLayers()
        {


            if (_doActionIkLHand)
            {
                // Action hand IK fades in at speed 2 (about 0.5 s from 0 to 1) and out at 1.1
                // (about 0.9 s).
                _ikLHandWeight = setLayerWeight(_ikLHandWeight, true, 2);
            }
            else
            {
                _ikLHandWeight = setLayerWeight(_ikLHandWeight, false, 1.1f);
            }

            if (_doActionIkRHand)
            {
                _ikRHandWeight = setLayerWeight(_ikRHandWeight, true, 2);
            }
            else
            {
                _ikRHandWeight = setLayerWeight(_ikRHandWeight, false, 1.1f);
            }

            if (_doBodyIk)
            {
                _upperBodyLayerWg = setLayerWeight(_upperBodyLayerWg, true, 1.1f);
            }
            else
            {
                // With body IK off, the amulet still fades the upper-body layer in, so the amulet
                // pose stays visible in states where body IK is disabled.
                if (PStates.IsUsingAmulet)
                {
                    _upperBodyLayerWg = setLayerWeight(_upperBodyLayerWg, true, 2);
                }
                else
                {
                    _upperBodyLayerWg = setLayerWeight(_upperBodyLayerWg, false, 1.1f);
                }


            }
            if (_doHandLookIk)
            {
                _rightArmLayerWg = setLayerWeight(_rightArmLayerWg, true, 1.1f);
            }
            else
            {
                _rightArmLayerWg = setLayerWeight(_rightArmLayerWg, false, 1.1f);
            }


            if (_doBodyIk)
            {

                // While body IK is on and the amulet is in use, the override layer fades out on
                // its own. In every other case it copies the upper-body weight of this frame.
                if (PStates.IsUsingAmulet)
                {
                    _upperBodyLayerOverWg = setLayerWeight(_upperBodyLayerOverWg, false, 1.1f);
                }
                else
                {
                    _upperBodyLayerOverWg = _upperBodyLayerWg;
                }
                 
            }
            else
            {
                _upperBodyLayerOverWg = _upperBodyLayerWg;
            }


            // Layer indices are fixed: 1 upper body, 2 upper-body override, 3 and 4 right arm.
            // updateAnimationStates, _eventPickItem and the flashlight events also write layers 1
            // to 3 directly.
            PComponents.Animator.SetLayerWeight(1, _upperBodyLayerWg);
            PComponents.Animator.SetLayerWeight(2, _upperBodyLayerOverWg);
            PComponents.Animator.SetLayerWeight(3, _rightArmLayerWg);
            PComponents.Animator.SetLayerWeight(4, _rightArmLayerWg);


            PComponents.FBBIK.solver.leftHandEffector.positionWeight = _ikLHandWeight;
            PComponents.FBBIK.solver.rightHandEffector.positionWeight = _ikRHandWeight;

            if (_ikLHandWeight > 0 && _ikLHandPosition != null)
            {
                PComponents.FBBIK.solver.leftHandEffector.target = _ikLHandPosition;
            }

            if (_ikRHandWeight > 0 && _ikRHandPosition != null)
            {
                PComponents.FBBIK.solver.rightHandEffector.target = _ikRHandPosition;
            }

        }

        /// <summary>
        /// Moves current one step of deltaTime × speed toward 1 (sum) or 0. It clamps only on the
        /// call after an overshoot. For example, 0.98 with dt 0.02 and speed 2 returns 1.02, and
        /// the next call returns 1. A returned value can therefore sit slightly outside 0 to 1 for
        /// one frame.
        /// </summary>
        private float setLayerWeight(float current, bool sum, float speed = 1.1f)
        {
            if (sum)
            {
                if (current < 1)
                {
                    current += Time.deltaTime * speed;
                }
                else if (current > 1)
                {
                    current = 1f;
                }

            }
            else
            {
                if (current > 0)
                {
                    current -= Time.deltaTime * speed;
                }
                else if (current < 0)
                {
                    current = 0f;
                }
            }

            return current;
        }

        public void Die()
        {
            // Death and damage are handled by the PDamage component. These only forward to it.
            PDamage.Die();
        }

        public void ReceiveDamage(Welmerio_Damage damageObj)
        {
            PDamage.ReceiveDamage(damageObj);
        }


        private void updateAnimationStates()
        {

            // Dead characters get layers 1 to 3 zeroed and skip all the work below.
            if (PStates.IsDead)
            {
                PComponents.Animator.SetLayerWeight(1, 0);
                PComponents.Animator.SetLayerWeight(2, 0);
                PComponents.Animator.SetLayerWeight(3, 0);
                return;
            }

            // Taking damage cancels zoom and amulet use before the look and animation choices
            // below read them.
            if (PStates.IsRecivingDamage)
            {
                PStates.IsUsingFlashLightZoom = false;
                PStates.IsUsingAmulet = false;
            }

            upperBodyRotation();
            processHeadLookAt();

            if (!CanControl)
            {
                // Losing control while the flashlight and amulet are both up deactivates the
                // amulet through PAmulet. Zoom and amulet are then cleared in any case.
                bool useFALight = false;

                if (PStates.IsUsingFlashLight && PStates.IsUsingAmulet)
                {
                    useFALight = true;
                }

                if (useFALight)
                {
                    PAmulet.ActivateAmulet(false, true);
                }

                PStates.IsUsingFlashLightZoom = false;

                PStates.IsUsingAmulet = false;

            }


            if (PStates.IsUsingFlashLight)
            {
                checkObjAheadWithFlashlight();

                // UsingFlashlightAmulet and MoveType are kept equal: 0 for no flashlight, 1 for
                // flashlight, 2 for flashlight with amulet. Amulet use without the flashlight maps
                // to 0. Each is written only when it differs.
                if (PStates.IsUsingAmulet)
                {
                    if (PComponents.Animator.GetInteger("UsingFlashlightAmulet") != 2)
                    {
                        PComponents.Animator.SetInteger("UsingFlashlightAmulet", 2);
                    }
                    if (PComponents.Animator.GetInteger("MoveType") != 2)
                    {
                        PComponents.Animator.SetInteger("MoveType", 2);
                    }
                }
                else
                {
                    if (PComponents.Animator.GetInteger("UsingFlashlightAmulet") != 1)
                    {
                        PComponents.Animator.SetInteger("UsingFlashlightAmulet", 1);
                    }
                    if (PComponents.Animator.GetInteger("MoveType") != 1)
                    {
                        PComponents.Animator.SetInteger("MoveType", 1);
                    }
                }
            }
            else
            {

                if (PComponents.Animator.GetInteger("UsingFlashlightAmulet") != 0)
                {

                    PComponents.Animator.SetInteger("UsingFlashlightAmulet", 0);
                }
                if (PComponents.Animator.GetInteger("MoveType") != 0)
                {
                    PComponents.Animator.SetInteger("MoveType", 0);
                }
            }


            if (_doMatchTarget)
            {
                _matchTargetPosition.y = PComponents.PTransform.position.y;

                // The lerp factor is per frame, not per second. Each frame closes 70% of the gap,
                // so a 1 m gap becomes 0.3 m after one frame and 0.09 m after two. Matching is
                // fast but depends on frame rate.
                PComponents.PTransform.position = Vector3.Lerp(PComponents.PTransform.position, _matchTargetPosition, 0.7f);
                PComponents.PTransform.rotation = Quaternion.Lerp(PComponents.PTransform.rotation, _matchTargetRotation, 0.7f);

            }

            if (Welmerio_SystemStates.Instance.CurrentState == Welmerio_SystemStates.GameState.Playing)
            {
                // Once the animator reports a flashlight pose and layer 1 has finished its
                // transition, a light that is off is switched back on when energy remains. Hand
                // look IK is restored unless a shake is in progress.
                if (PComponents.Animator.GetInteger("UsingFlashlightAmulet") > 0 && !PComponents.Animator.IsInTransition(1))
                {
                    if (PFlashLight.CurrentEnergy > 0 && !PFlashLight.FLight.enabled )
                    {
                        PFlashLight.FLight.enabled = true;
                        PFlashLight.GetFlashLight();
                    }

                    if (PStates.IsUsingFlashLight && !_doHandLookIk && !PStates.IsShakingFlashlight)
                    {
                        _doHandLookIk = true;
                    }
                }
            }

        }


        private void setupRandomEyes()
        {
            if(!PEyes.Enabled)
            {
                return;
            }

            // The rotations at setup become the eyes' centre pose. The first hold lasts CenterTime
            // before the first random movement.
            PEyes.LeftCenterRotation    = PEyes.LeftEye.localRotation;
            PEyes.RightCenterRotation   = PEyes.RightEye.localRotation;

            PEyes.CurTime               = PEyes.CenterTime;
            PEyes.CurLeftRotation       = PEyes.LeftEye.localRotation;
            PEyes.CurRightRotation      = PEyes.RightEye.localRotation;
        }

        /// <summary>
        /// SeventhP sets the shortest centred hold as a fraction of CenterTime, and HalfP sets the
        /// shortest off-centre hold as a fraction of RandomTime.
        /// </summary>
        private const float SeventhP = 0.7f;
        private const float HalfP = 0.5f;


        private void updateRandomEyes()
        {
            if (!PEyes.Enabled)
            {
                return;
            }

            // intTurn is 1 once the elapsed time reaches CurTime, because setRandomEyeMovement
            // then resets time to 0. Until then it is 0 and the stored rotations are simply
            // reapplied.
            PEyes.intTurn = (int)(PEyes.time / PEyes.CurTime);

            if (PEyes.intTurn == 1)
            {
                setRandomEyeMovement();
            }
            else
            {
                PEyes.LeftEye.localRotation     = PEyes.CurLeftRotation;
                PEyes.RightEye.localRotation    = PEyes.CurRightRotation;
            }

            PEyes.time += Time.deltaTime;
        }


        private void setRandomEyeMovement()
        {
            // Random.Range(0, 10) ≤ 3 gives about a 30% chance of looking back to the centre, held
            // for 0.7 to 1 times CenterTime.
            if(Random.Range(0f, 10f) <= 3)
            {
                PEyes.LeftEye.localRotation     = PEyes.LeftCenterRotation;
                PEyes.RightEye.localRotation    = PEyes.RightCenterRotation;

                PEyes.CurTime                   = Random.Range(PEyes.CenterTime * SeventhP, PEyes.CenterTime);
            }
            else
            {
                PEyes.tempLeft  = PEyes.LeftCenterRotation.eulerAngles;
                PEyes.tempRight = PEyes.RightCenterRotation.eulerAngles;


                // Both eyes get the same horizontal (Z) and vertical (X) offsets, so they stay
                // parallel. With MaxAngleHor 10, Z moves by a value between -10 and 10 degrees
                // from centre.
                PEyes.randZ = Random.Range(-PEyes.MaxAngleHor, PEyes.MaxAngleHor);
                PEyes.randX = Random.Range(-PEyes.MaxAngleVer, PEyes.MaxAngleVer);


                PEyes.LeftEye.localRotation = Quaternion.Euler(new Vector3(   PEyes.tempLeft.x + PEyes.randX, 
                                                                                       PEyes.tempLeft.y, 
                                                                                       PEyes.tempLeft.z + PEyes.randZ));

                PEyes.RightEye.localRotation = Quaternion.Euler(new Vector3(    PEyes.tempRight.x + PEyes.randX,
                                                                                       PEyes.tempRight.y, 
                                                                                       PEyes.tempRight.z +  PEyes.randZ));


                // Off-centre glances are held for 0.5 to 1 times RandomTime.
                PEyes.CurTime = Random.Range(PEyes.RandomTime * HalfP, PEyes.RandomTime);
            }

            // The new pose is stored so updateRandomEyes can reapply it each LateUpdate until the
            // next turn.
            PEyes.CurLeftRotation   = PEyes.LeftEye.localRotation;
            PEyes.CurRightRotation  = PEyes.RightEye.localRotation;
            PEyes.time              = 0f;
        }

        public void StartSitted()
        {

            PStates.IsSitted = true;
            // Body and head IK are held off, and the rigidbody is made kinematic with no gravity,
            // so the sitting clip is not pulled by IK or physics.
            _forceBodyHeadIkOff = true;
            _doBodyIk = false;
            _doHeadLookIk = false;
            PComponents.RigidBody.isKinematic = true;
            PComponents.RigidBody.useGravity = false;

            // Cutscene id 0 is the sitting start. The same trigger with id 1 starts the amulet
            // cutscene.
            PComponents.Animator.SetInteger("CutsceneId", 0);
            PComponents.Animator.SetTrigger("Cutscene");

            // Needs SStates to be assigned, which delayedStart does before calling this method.
            SStates.SetCutsceneState();
        }

        public void WaitInputToGetUp()
        {
            // Switching to the Action state turns off all IK in updateIkStates. The coroutine
            // allows getting up only after two seconds.
            _forceBodyHeadIkOff = true;

            SStates.SetActionState();
            StartCoroutine(waitToGetUp());

        }

        public void GetUpFromBed()
        {
            // CanGetUp is cleared first so a second request cannot fire Finish again. The clip
            // then calls _eventGetUpFromBed.
            PStates.CanGetUp = false;
            PComponents.Animator.SetTrigger("Finish");
            AkSoundEngine.PostEvent("play_sx_player_stand_up", PComponents.PlayerGO);
        }

        //Anim Event
        void _eventBedWaitInput()
        {
            // Called from the bed clip when it reaches the point where it waits for input.
            WaitInputToGetUp();
        }

        void _eventGetUpFromBed()
        {
            // Undoes StartSitted: head and body IK, gravity and the non-kinematic rigidbody come
            // back. The grounder and collider are turned on, and the messages are replaced by
            // interaction hint 13.
            _forceBodyHeadIkOff = false;
            _doBodyIk = true;
            _doHeadLookIk = true;
            _forceBodyHeadIkOff = false;
            PStates.IsSitted = false;
            PStates.IsSitted = false;
            PComponents.Grounder.enabled = true;
            PComponents.RigidBody.isKinematic = false;
            PComponents.RigidBody.useGravity = true;


            PComponents.Collider.enabled = true;

            Welmerio_HelperMessage.Instance.KillAllMessages();
            Welmerio_HelperMessage.Instance.ShowInteract(13);
        }


        private IEnumerator waitToGetUp()
        {
            yield return twoSeconds;

            // After the wait, the movement hint appears and CanGetUp lets the player trigger
            // GetUpFromBed.
            Welmerio_HelperMessage.Instance.ShowMovement();
            PStates.CanGetUp = true;
            _forceBodyHeadIkOff = true;
        }

        void _eventPickItem(int stage)
        {
            // Only stage 1 is handled. It ends the pick and sets layer 1 to full weight directly,
            // while updateLayers writes layer 1 from _upperBodyLayerWg on every Update.
            if (stage == 1)
            {
                PStates.IsPickingObject = false;
                PStates.CanPickup = false;

                PActions.FinishPickingItem();

                PComponents.Animator.SetLayerWeight(1, 1);
            }
        }



        void isItTimeToShakeFlashlight()
        {
            // Nothing happens unless the flashlight is in use or a shake is already running.
            if (!PStates.IsUsingFlashLight && !PStates.IsShakingFlashlight)
            {
                return;
            }


            // A shake starts only while the light is flickering with energy above 0.1 and at most
            // 0.25, the timer has run out, the amulet is not up and no shake is running.
            if (PFlashLight.IsNoiseActive() &&
                PFlashLight.CurrentEnergy > 0.1f &&
                PFlashLight.CurrentEnergy <= 0.25f &&
                shakeFlashlightTimer <= 0f && !PStates.IsUsingAmulet && !PStates.IsShakingFlashlight)
            {
                ShakeHandWithFlashlight();
                // _forceRightHandIkOff is cleared only by stage 2 of _eventShakeFlashlight.
                // releaseShake, invoked by name one second later, clears only the shaking flag.
                _forceRightHandIkOff = true;
                Invoke("releaseShake", 1);
            }


            // The timer runs down only while the light is flickering, so steady light does not
            // count toward the next shake.
            if (shakeFlashlightTimer > 0 &&
                PFlashLight.IsNoiseActive())
            {
                shakeFlashlightTimer -= Time.deltaTime;
            }



        }

        public void ShakeHandWithFlashlight()
        {
            // Only acts while body IK is on. Upper-body action id 2 is the shake; ids 0 and 1 are
            // taking and storing the flashlight.
            if (_doBodyIk)
            {
                PStates.IsShakingFlashlight = true;
                _doHandLookIk = false;

                PComponents.Animator.SetInteger("ActionUpperBodyId", 2);
                PComponents.Animator.SetTrigger("ActionUpperBody");

                AkSoundEngine.PostEvent("play_sx_int_flashlight_shake", PComponents.PlayerGO);
            }
        }


        void releaseShake()
        {
            PStates.IsShakingFlashlight = false;

        }
        public void GetFlashLightAnimation()
        {

            PComponents.Animator.SetInteger("ActionUpperBodyId", 0);
            PComponents.Animator.SetTrigger("ActionUpperBody");
        }


        public void StoreFlashLightAnimation()
        {

            PComponents.Animator.SetInteger("ActionUpperBodyId", 1);
            PComponents.Animator.SetTrigger("ActionUpperBody");
        }


        public float GetLookY()
        {
            return aimLookY; 
        }


        void _eventStoreFlashLight(int stage)
        {

            // Stage 1 turns the light off and drops the right-arm layer 3 at once. Stage 2 puts
            // the flashlight away.
            if (stage == 1)
            {
                PFlashLight.TurnOffFlashlight();
                PComponents.Animator.SetLayerWeight(3, 0);
                
            }
            if (stage == 2)
            {
                PFlashLight.StoreFlashLight();
            }

        }
    
        void _eventGetFlashLight(int stage)
        {
            // The reverse of storing: stage 1 takes the flashlight out, and stage 2 lights it and
            // sets layer 3 to full weight.
            if (stage == 1)
            {
                PFlashLight.GetFlashLight();
            }

            if (stage == 2)
            {
                PFlashLight.TurnOnFlashLight();
                PComponents.Animator.SetLayerWeight(3, 1);
                
            }
        }

        void _eventShakeFlashlight(int stage)
        {

            // Stage 1 marks the shake and gives a short controller vibration. Stage 2 ends the
            // flicker and restarts the 4-second timeout.
            if (stage == 1)
            {
                PStates.IsShakingFlashlight = true;
                PComponents.PInput.VibrateForSeconds(0.2f, 0.2f, 0.5f);
            }
            if (stage == 2)
            {
                PFlashLight.StopLightNoise();
                shakeFlashlightTimer = shakeFLTimeOut;
                PStates.IsShakingFlashlight = false;
                _forceRightHandIkOff = false;
            }
        }

        void upperBodyRotation()
        {
            if(!CanControl || PComponents.Camera == null)
            {
                return;
            }

            float turnAmount = 0.0f;
            float lookY = 0.0f;

            // Both forward vectors are flattened onto the ground plane, so only yaw differences
            // count here.
            Vector3 origin = new Vector3(PComponents.PTransform.forward.x, 0, PComponents.PTransform.forward.z).normalized;
            Vector3 direct = new Vector3(PComponents.Camera.TCamera.forward.x, 0, PComponents.Camera.TCamera.forward.z).normalized;

            // The cross product's sign tells the side, and dividing the angle in radians by
            // Acos(0) (π/2) scales it. With the player facing +Z and the camera facing +X, the
            // result is +1. A 45° difference gives 0.5 and a reversed camera gives 2.
            if (Vector3.Dot(Vector3.Cross(direct, origin), Vector3.up) >= 0)
            {
                turnAmount = (-1 * Mathf.Deg2Rad) * Vector3.Angle(origin, direct) / Mathf.Acos(0);
            }
            else
            {
                turnAmount = (Mathf.Deg2Rad) * Vector3.Angle(origin, direct) / Mathf.Acos(0);
            }

            if (direct.y >= 0)
            {
                // The camera's vertical value as a fraction of its vertical limit, with the sign
                // flipped. CameraY -20 against a limit of 40 gives 0.5.
                lookY = -PComponents.Camera.CameraY / PComponents.Camera.GetMaxVerticalLimit();
            }
            else
            {
                lookY = PComponents.Camera.CameraY / PComponents.Camera.GetMinVerticalLimit();
            }


            if (!isCameraInFront)
            {
                // NaN results are skipped so the animator keeps its last value. SetFloat with damp
                // time 0.12 smooths the look parameters.
                if (!float.IsNaN(turnAmount))
                {
                    PComponents.Animator.SetFloat("LookHor", turnAmount, 0.12f, Time.deltaTime);
                }
                
                if (!float.IsNaN(lookY))
                {
                    aimLookY = lookY;
                    PComponents.Animator.SetFloat("LookVer", lookY, 0.12f, Time.deltaTime);
                }
            }
            else
            {
                // With the camera in front of the character, both look parameters are eased back
                // to zero over a 0.4 damp time.
                PComponents.Animator.SetFloat("LookHor", 0f, 0.4f, Time.deltaTime);
                PComponents.Animator.SetFloat("LookVer", 0f, 0.4f, Time.deltaTime);
            }
        }

        void lateCharRotationAdjustment()
        {
            if(PStates.IsRecivingDamage || 
                Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
            {
                return;
            }

            Vector3 dirC = new Vector3(PComponents.Camera.TCamera.forward.x, 0,
                                PComponents.Camera.TCamera.forward.z).normalized;

            Vector3 dirP = new Vector3(PComponents.PTransform.forward.x, 0,
                                PComponents.PTransform.forward.z).normalized;


            Vector3 cross = Vector3.Cross(dirP, dirC);
            
            float dotVal = Vector3.Dot(dirP, dirC);

            // Standing still without the amulet, the body turns only when the camera's yaw is more
            // than about 78° away (dot below 0.2). For example, with the player at yaw 0 and the
            // camera at yaw 120, the dot is -0.5, cross.y is positive, and the target yaw is 120 -
            // 90 = 30.
            if (!PStates.IsMoving && !PStates.IsUsingAmulet)
            {
                if (dotVal < 0.2f)
                {
                    if (cross.y < 0)
                    {
                        processCharacterRotation(295f);
                    }
                    else if (cross.y > 0)
                    {
                        processCharacterRotation(90f);
                    }
                }
            }
            else
            {
                // While moving or holding the amulet, the body is turned to face the camera's yaw
                // directly.
                processCharacterRotation(0f);
            }

        }

        void lateCharSpineRotationAdjustment()
        {

            Transform spine = PComponents.Animator.GetBoneTransform(HumanBodyBones.Chest);
            Vector3 targetPos = PComponents.Camera.AimTarget.position;
            Vector3 spinePos = spine.position;
            Vector3 direction = targetPos - spinePos;
            Quaternion rot = Quaternion.LookRotation(direction);
            rot *= Quaternion.Euler(PComponents.SpineAdjustment);
            spine.rotation = rot;

            // The chest is first aimed at the aim target, then its Z angle is clamped to 255 to
            // 265 degrees and eased at 4 × deltaTime. This keeps the bend within a narrow range
            // and smooth.
            float clampZRot = Mathf.Clamp(spine.rotation.eulerAngles.z, 255f, 265f);
            if (spineVertRot == 0)
            {
                spineVertRot = clampZRot;
            }
            else
            {
                spineVertRot = Mathf.Lerp(spineVertRot, clampZRot, Time.deltaTime * 4);
            }

            Vector3 SpineRot = spine.rotation.eulerAngles;
            SpineRot.z = spineVertRot;

            spine.rotation = Quaternion.Euler(SpineRot);
        }

        void processCharacterRotation(float turn)
        {
            Vector3 playerRot = PComponents.PTransform.eulerAngles;
            Vector3 camRot = PComponents.Camera.TCamera.eulerAngles;
            // Target yaw is the camera yaw minus the given offset, and the body's own pitch and
            // roll are kept. The slerp closes deltaTime × 4 of the gap per frame, or × 10 with the
            // amulet, which is about 7% per frame at 60 fps.
            float toRot = camRot.y - turn;
            Vector3 targetRot = new Vector3(playerRot.x, toRot, playerRot.z);
            Quaternion lastRot = Quaternion.Euler(targetRot);
            float charRotationDamping = 4f;

            if (PStates.IsUsingAmulet)
            {
                charRotationDamping = 10f;
            }
            PComponents.PTransform.rotation = Quaternion.Slerp(PComponents.PTransform.rotation, lastRot, Time.deltaTime * charRotationDamping);
        }

        public void StopGlyphSelection()
        {
            PActions.HideSelectionGlyph();
        }

        void _eventGlyphSelection(int stage)
        {
            if (stage == 0)
            {
                // A pending Finish trigger is cleared so one set earlier and not consumed cannot
                // end this clip at once.
                PComponents.Animator.ResetTrigger("Finish");

                PAmulet.ActivateAmulet(true);
                PAmulet.ActivateVFX(true);

                AkSoundEngine.PostEvent("play_sx_ui_glyphwheel_open", PAmulet.AmuletGO);
            }
            if (stage == 1)
            {
                // The symbol wheel is shown only when its singleton exists. Without it, stage 1
                // does nothing.
                if (Welmerio_Symbols.Instance != null)
                {
                    Welmerio_Symbols.Instance.ShowSymbols();
                }
                
            }
        }

        void _eventLockedDoor(int stage)
        {
            if (stage == 0)
            {

            }
            if (stage == 1)
            {
                // Stage 1 stops target matching and gives the locked-door feedback. Stage 2
                // releases both action hand IKs. Stage 3 shows the subtitle for the door's locked
                // message type and ends the interaction.
                _doMatchTarget = false;
                PComponents.PInput.VibrateForSeconds(0.2f, 0.2f, 0.3f);
                AkSoundEngine.PostEvent("play_sx_env_door_wood_locked", PActions.GetDoorToOpen().DoorGO);
            }
            if (stage == 2)
            {
                _doActionIkRHand = false;
                _doActionIkLHand = false;
            }
            if (stage == 3)
            {
                // Each message type has its own subtitle and on-screen time: 1.8 s for the generic
                // and shack messages, 2.5 s when a key is needed and 3 s for the chained
                // greenhouse.
                if (PActions.GetDoorToOpen().LockedMessage == Welmerio_Door.LockedMessageType.GenericIsLocked)
                {
                    Welmerio_HelperMessage.Instance.ShowSubtitle(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.LockedDoor, 1.8f);
                }
                if (PActions.GetDoorToOpen().LockedMessage == Welmerio_Door.LockedMessageType.ShackHouseIsLocked)
                {
                    Welmerio_HelperMessage.Instance.ShowSubtitle(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackShackDoor, 1.8f);
                }
                if (PActions.GetDoorToOpen().LockedMessage == Welmerio_Door.LockedMessageType.GenericIsLockedNeedKey)
                {
                    Welmerio_HelperMessage.Instance.ShowSubtitle(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.NeedKeyToOpen, 2.5f);
                }

                if (PActions.GetDoorToOpen().LockedMessage == Welmerio_Door.LockedMessageType.GreenHouseIsBlockedByChains)
                {
                    Welmerio_HelperMessage.Instance.ShowSubtitle(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Interactions.BackGreenhouseEntrance, 3f);
                }

                PStates.IsInteracting = false;
            }
        }

        void _eventOpenDoor(int stage)
        {
            if (stage == 0)
            {
                // Stage 0 marks the door as opening only if one is set. Stage 1 ends target
                // matching.
                if (PActions.GetDoorToOpen() != null)
                {
                    PStates.IsOpeningDoor = true;
                }

            }
            if (stage == 1)
            {
                if (PActions.GetDoorToOpen() != null)
                {
                    _doMatchTarget = false;
                }
            }
            if (stage == 2)
            {
                if (PActions.GetDoorToOpen() != null)
                {
                    // The door opens relative to the player's transform, and the action hand IK is
                    // released as the door swings.
                    PActions.GetDoorToOpen().OpenDoor(PComponents.PTransform);
                    _doActionIkLHand = false;
                    _doActionIkRHand = false;
                    _ikLHandPosition = null;
                }
            }
            // This second stage 2 block runs even without a door, so the opening flag and the hand
            // IK are always cleared.
            if (stage == 2)
            {
                PStates.IsOpeningDoor = false;

                _doActionIkLHand = false;
                _doActionIkRHand = false;
                _ikLHandPosition = null;


            }

        }



        public int CurrentStateInfoTag(int layer)
        {
            int stateInfoTagHash = 0;

            // Returns the tag hash of the current state on the given layer. Compare it with
            // Animator.StringToHash of the tag name.
            stateInfoTagHash = PComponents.Animator.GetCurrentAnimatorStateInfo(layer).tagHash;

            return stateInfoTagHash;
        }


        public int CurrentStateInfoName(int layer)
        {
            int stateInfoNameHash = 0;

            // fullPathHash covers the layer and state name, as in "Layer.State", not the bare
            // state name.
            stateInfoNameHash = PComponents.Animator.GetCurrentAnimatorStateInfo(layer).fullPathHash;

            return stateInfoNameHash;
        }


        public float CurrentAnimationTime(int layer)
        {
            float animTime = 0;

            // normalizedTime counts whole loops in its integer part, so 2.25 means a quarter of
            // the way through the third pass.
            animTime = PComponents.Animator.GetCurrentAnimatorStateInfo(layer).normalizedTime;



            return animTime;
        }

        void processHeadLookAt()
        {
            if (PComponents.Camera == null || PComponents.Camera.AimTarget == null)
            {
                return;
            }

            if (lookAtTarget == null)
            {
                // Created once at the scene root and reused. Destroying it makes the next call
                // create a new one.
                lookAtTarget = new GameObject().transform;
                lookAtTarget.name = "_auxAimTargetHead";
            }

            float bodyWeight = 0f;
            float headWeight = 0f;
            float eyeWeight = 0.75f;
            float filter = 4f;

            Transform camT = PComponents.Camera.TCamera;
            Vector3 vCam = camT.position - PComponents.PTransform.position;


            // By default the character looks at a point 10 units along the camera's view.
            lookAtTargetPos = camT.position + camT.forward * 10.0f;

            camT = null;

            // The player-to-camera vector is not normalised, so the 0.75 threshold depends on
            // distance. A camera 2 units straight ahead gives a dot of 2.
            if (Vector3.Dot(vCam, PComponents.PTransform.forward) > 0.75f)
            {
                isCameraInFront = true;

            }
            else
            {
                isCameraInFront = false;
            }


            // With the flashlight up, the head follows the aim at 0.7, or 0.95 while zoomed, and
            // the body does not turn.
            if (PStates.IsUsingFlashLight)
            {
                if (PStates.IsUsingFlashLightZoom)
                {
                    headWeight = 0.95f;
                }
                else
                {
                    headWeight = 0.7f;
                }
                filter = 10f;

            }
            else if (!isCameraInFront)
            {

                if (PStates.IsUsingFlashLight)
                {
                    filter = 15f;
                }
                else
                {
                    filter = 10f;
                }

                // With the camera behind and no flashlight, the head and part of the body follow
                // the aim.
                headWeight = 0.7f;
                bodyWeight = 0.3f;

            }
            else
            {
                // With the camera in front, the target becomes the camera itself. Eyes join from
                // insanity 21 and the head from above 60, so the character stares at the viewer as
                // insanity rises.
                lookAtTargetPos = PComponents.Camera.TCamera.position;

                headWeight = 0f;
                bodyWeight = 0f;
                eyeWeight = 0f;
                filter = 3f;

                if (PAmulet.CurrentInsanity >= 21f)
                {
                    eyeWeight = 0.75f;
                }
                if (PAmulet.CurrentInsanity > 60f)
                {
                    headWeight = 0.7f;
                }
            }

            // The amulet overrides the weights chosen above. IK being off or taking damage then
            // zeroes everything.
            if (PStates.IsUsingAmulet)
            {
                headWeight = 0.95f;
                bodyWeight = 0.3f;
                filter = 10f;
            }

            if (!_doHeadLookIk || PStates.IsRecivingDamage)
            {
                eyeWeight = 0f;
                headWeight = 0f;
                bodyWeight = 0f;
            }

            // The target glides at deltaTime × filter per frame, and each weight eases at
            // deltaTime × 3, so switching cases never snaps the head.
            lookAtTarget.position = Vector3.Lerp(lookAtTarget.position, lookAtTargetPos, Time.deltaTime * filter);


            PComponents.LookAt.solver.target = lookAtTarget;
            PComponents.LookAt.solver.eyesWeight = Mathf.Lerp(PComponents.LookAt.solver.eyesWeight, eyeWeight, Time.deltaTime * 3f);
            PComponents.LookAt.solver.bodyWeight = Mathf.Lerp(PComponents.LookAt.solver.bodyWeight, bodyWeight, Time.deltaTime * 3f);
            PComponents.LookAt.solver.headWeight = Mathf.Lerp(PComponents.LookAt.solver.headWeight, headWeight, Time.deltaTime * 3f);
        }

        void checkObjAheadWithFlashlight()
        {
            float animFactor = 0f;
            float newDistance = 0f;

            if (PStates.IsUsingFlashLight)
            {
                RaycastHit hit;

                // The sphere is cast from the flashlight's origin along the camera's forward, only
                // against the layers in CloseClisionsLayers.
                if (Physics.SphereCast(    PFlashLight.SphereCastOrigin.position, 
                                            PFlashLight.SphereCastRadius, 
                                            PComponents.Camera.TCamera.forward, 
                                            out hit, 
                                            PFlashLight.SphereCastMaxDist,
                                            PFlashLight.CloseClisionsLayers))
                {
                    newDistance = hit.distance;
                    // Closer hits give larger values: a distance of 0 gives 2, 0.6 gives about
                    // 1.0, and a miss gives 0. The parameter is damped over 0.15.
                    animFactor = 2f - (aimDistFactor * newDistance);
                }
                else
                {
                    newDistance = PFlashLight.SphereCastMaxDist;
                    animFactor = 0f;
                }

                PComponents.Animator.SetFloat("AvoidObstacle", animFactor, 0.15f, Time.deltaTime);

            }
        }

        void checkIfTakingTooLong()
        {
            if (PStates.IsDead || PStates.IsDying || Welmerio_SystemStates.Instance.CurrentState != Welmerio_SystemStates.GameState.Playing)
            {
                return;
            }

            // Opening a door or being off the ground for more than 6 seconds ends the door stage
            // or kills the player. The counter then starts again.
            if (PStates.IsOpeningDoor || !PStates.IsGrounded)
            {
                elapsedTimeForTask += Time.deltaTime;
                if (elapsedTimeForTask > 6f)
                {
                    if (PStates.IsOpeningDoor)
                    {
                        _eventOpenDoor(3);
                    }

                    if (!PStates.IsGrounded)
                    {
                        Die();
                    }

                    elapsedTimeForTask = 0f;
                }
            }
            else
            {
                elapsedTimeForTask = 0f;
            }
        }


        public bool IsPlayerFacingObject(Transform target)
        {

            // This compares the full 3D direction to the target with the forward vector. Anything
            // under 95° counts, including a target straight above or slightly behind to the side.
            Vector3 toTargetDir = target.position - PComponents.PTransform.position;

            float angle = Vector3.Angle(toTargetDir, PComponents.PTransform.forward);
            if (angle < 95f)
            {
                return true;
            }

            return false;
        }

        public float DistanceFromPlayer(Transform target)
        {
            return Vector3.Distance(target.position, PComponents.PTransform.position);
        }


        public void StartCutsceneGetTheAmulet(Welmerio_CutScene cts, Welmerio_PickableObject pk)
        {

            // The references are kept for the stages of _eventCutSceneGetAmulet. The camera and
            // this controller are handed to the cutscene.
            _cutsceneObject = cts;
            _cutscenePickObject = pk;

            Welmerio_HelperMessage.Instance.KillAllMessages();
            PComponents.Animator.SetInteger("CutsceneId", 1);
            PComponents.Animator.SetTrigger("Cutscene");
            _cutsceneObject.StartCutScene(PComponents.Camera.TCamera, this);

            AkSoundEngine.PostEvent("play_mx_house_sti_amulet_get", this.gameObject);
            AkSoundEngine.PostEvent("play_sx_cin_amulet_pickup", this.gameObject);
            AkSoundEngine.PostEvent("play_mx_house_sti_amulet_get", this.gameObject);
            // The aura sound on the picked object is stopped because the object is about to be
            // carried by the player.
            AkSoundEngine.PostEvent("stop_sx_env_aura", pk.gameObject);
        }

        void _eventCutSceneGetAmulet(int stage)
        {
            if (stage == 0)
            {
                // Stage 0 starts matching the player to the cutscene's start pose, if one is set.
                Transform playerMatchTT = _cutsceneObject.PlayerStartPosition;
                if (playerMatchTT != null)
                {
                    _doMatchTarget = true;
                    _matchTargetPosition = playerMatchTT.position;
                    _matchTargetRotation = playerMatchTT.rotation;

                }
            }

            if (stage == 1)
            {
                _doMatchTarget = false;

                Transform pickObjTT = _cutscenePickObject.transform;
                // Stage 1 parents the picked object to the amulet anchor with zero local position
                // and rotation, so it follows the hand until it is destroyed.
                pickObjTT.parent = PAmulet.AmuletCutscenePosition;
                pickObjTT.localPosition = Vector3.zero;
                pickObjTT.localRotation = Quaternion.identity;

                PComponents.PInput.VibrateIndividualMotor(0.35f, 0.35f);
                Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.Cutscene);
            }


            if (stage == 3)
            {
                // Stage 3 uses the picked object's prefab and id before destroying it. Unity's
                // Destroy takes effect at the end of the frame.
                PComponents.PInput.StopVibration();
                int objIndex = (int)Welmerio_Object.Id.OldGodsAmulet;

                // The amulet's entry of the object name list is used as the title of this item.
                string title = Welmerio_SystemManager.Instance.LanguageDefinition.Object_Names.Objects[objIndex].Title;

                Welmerio_UI3DItem.Instance.RenderCollectedObject(_cutscenePickObject.UI3dPrefab, true);
                Welmerio_Message.Instance.ShowMessage(title, null, true, _cutscenePickObject.Id);
                AkSoundEngine.PostEvent("stop_mx_house_sti_amulet_get", this.gameObject);

                _cutscenePickObject.FinishPickableEvent();
                _cutsceneObject.FinishCutScene();

                PStates.IsPickingObject = false;

                Destroy(_cutscenePickObject.gameObject);

                // The final state is ShowItem, which also keeps all IK off in updateIkStates.
                Welmerio_SystemStates.Instance.SetState(Welmerio_SystemStates.GameState.ShowItem);

            }

        }


        void _eventUnlockGlyph(int stage)
        {
            if (stage == 0 )
            {
                // Stage 0 matches the player to the glyph. The glyph's hand point becomes the
                // left-hand target while hand IK stays off until stage 2.
                Transform playerMatchTT = PActions.GlyphToUnlock.PlayerPosition;
                if (playerMatchTT != null)
                {
                    _doMatchTarget = true;
                    _matchTargetPosition = playerMatchTT.position;
                    _matchTargetRotation = playerMatchTT.rotation;

                   playerMatchTT = PActions.GlyphToUnlock.PlayerHandPosition;
                    if (playerMatchTT != null)
                    {
                        _doActionIkRHand = false;
                        _ikRHandPosition = null;
                        _doActionIkLHand = false;
                        _ikLHandPosition = playerMatchTT;


                    }
                }
                PAmulet.ShowUnlockGlyphAmulet(true);
            }
            if (stage == 1)
            {
                _doMatchTarget = false;
            }
            if (stage == 2)
            {
                // Stage 2 fades the left hand onto the glyph (about 0.5 s), stage 3 unlocks it,
                // stage 4 fades the hand out (about 0.9 s) and stage 5 hides the amulet.
                _doActionIkLHand = true;
            }

            if (stage == 3)
            {
                PActions.GlyphToUnlock.Unlock();       

            }

            if (stage == 4)
            {
                _doActionIkLHand = false;
                
            }
            if (stage == 5)
            {
               PAmulet.ShowUnlockGlyphAmulet(false);
            }

        }

        public void RenderPlayerOnOff (bool show)
        {
            // Uses the renderers cached in Awake. Entries destroyed since then are skipped.
            if (PlayerMeshRenderer == null || PlayerMeshRenderer.Length == 0)
            {
                return;
            }

            foreach(Renderer rend in PlayerMeshRenderer)
            {
                if(rend != null)
                {
                    rend.enabled = show;
                }
            }
        }
    }

}
