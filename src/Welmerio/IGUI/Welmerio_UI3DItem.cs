/*
 * Shows a collected item through a dedicated camera while the in-game message is visible.
 * RenderCollectedObject puts a copy of the prefab under Rotator. Update enables the camera once a
 * message is visible and a copy exists. When the message closes, it turns the camera off and
 * destroys the copy. The item spins on its own until the player moves the stick. After that,
 * horizontal input turns it around Y, and a rotate sound starts and stops on the edges of that
 * input.
 */
using Welmerio.Player;
using UnityEngine;

namespace Welmerio.IGUI
{
    [RequireComponent(typeof(Camera))]
    [DisallowMultipleComponent]
    public class Welmerio_UI3DItem : MonoBehaviour
    {
        private Camera _ui3DCamera;

        private GameObject _ui3DGo;

        private GameObject _collectedObj;

        /// <summary>
        /// A newer instance replaces the old one; Destroy removes the old component, not its
        /// GameObject.
        /// </summary>
        public static Welmerio_UI3DItem Instance;

        public Transform TargetPosition;

        public Transform Rotator;

        [Header("Completed Orb")]
        public GameObject CompletedOrb;

        private Rewired.Player rw_Player;

        private float _rotationZ;

        private float _rotationY;

        public float RotationSpeed;

        private float minimum;

        /// <summary>
        /// Clamp limits for _rotationY, set in the constructor to ±360.
        /// </summary>
        private float maximum;

        private bool _playerRotateIt;

        private bool _rotationChanged;

        public Welmerio_UI3DItem()
        {
            RotationSpeed = 110f;
            minimum = -360f;
            maximum = 360f;
        }

        private void Awake()
        {
            if ((Instance != null))
            {
                Destroy(Instance);
            }
            Instance = this;
            _ui3DGo = base.gameObject;
            _ui3DCamera = _ui3DGo.GetComponent<Camera>();
            // Clearing only depth draws the item over the existing view; the camera stays off
            // until a message needs it.
            _ui3DCamera.clearFlags = CameraClearFlags.Depth;
            _ui3DCamera.orthographicSize = 1f;
            _ui3DCamera.enabled = false;
            if ((TargetPosition == null))
            {
                // When no target is assigned, the first child is used, so the camera needs at
                // least one child.
                TargetPosition = _ui3DGo.transform.GetChild(0);
            }
        }

        private void Start()
        {
            if (Rewired.ReInput.players != null)
            {
                rw_Player = Rewired.ReInput.players.GetPlayer(0);
            }
        }

        private void Update()
        {
            if (Welmerio_Message.Instance != null)
            {
                if (Welmerio_Message.Instance.IsVisible && (!_ui3DCamera.enabled) && (_collectedObj != null))
                {
                    TargetPosition.gameObject.SetActive(true);
                    _ui3DCamera.enabled = true;
                }
                if ((!Welmerio_Message.Instance.IsVisible) && (_ui3DCamera.enabled))
                {
                    TargetPosition.gameObject.SetActive(false);
                    _ui3DCamera.enabled = false;
                    // Each copy is destroyed when its message closes, so at most one item is
                    // displayed at a time.
                    Destroy(_collectedObj);
                }
            }
            if (!_playerRotateIt)
            {
                // The item spins by itself at 40° per second until the player first moves the
                // stick while the camera is on.
                Rotator.Rotate(0f, 40f * Time.deltaTime, 0f);
                if (_ui3DCamera.enabled && (((rw_Player.GetAxis("UI-HORIZONTAL") != 0f) || (rw_Player.GetAxis("UI-VERTICAL") != 0f))))
                {
                    _playerRotateIt = true;
                }
            }
            if (_playerRotateIt && (_collectedObj != null) && (_ui3DCamera.enabled))
            {
                // Input within ±0.1 counts as released, which stops the rotate sound.
                if ((((rw_Player.GetAxis("UI-HORIZONTAL") > 0.1f) || (rw_Player.GetAxis("UI-HORIZONTAL") < -0.1f))))
                {
                    // The rotate sound is started once per push, not every frame.
                    if (!_rotationChanged)
                    {
                        _rotationChanged = true;
                        AkSoundEngine.PostEvent("play_sx_ui_item_rotate", Welmerio_PlayerControl.Instance.PComponents.PlayerGO);
                    }
                    // For example, a full right push at speed 110 and 60 fps adds about 1.83° per
                    // frame.
                    _rotationY += (rw_Player.GetAxis("UI-HORIZONTAL") * RotationSpeed) * Time.deltaTime;
                    _rotationY = ClampAngle(_rotationY, minimum, maximum);
                    Rotator.localRotation = Quaternion.Euler(0f, _rotationY, -_rotationZ);
                }
                else if (_rotationChanged)
                {
                    _rotationChanged = false;
                    AkSoundEngine.PostEvent("stop_sx_ui_item_rotate", Welmerio_PlayerControl.Instance.PComponents.PlayerGO);
                }
            }
            else if (_rotationChanged)
            {
                _rotationChanged = false;
                AkSoundEngine.PostEvent("stop_sx_ui_item_rotate", Welmerio_PlayerControl.Instance.PComponents.PlayerGO);
            }
        }

        /// <summary>
        /// Values past ±360 are wrapped by one turn and then clamped. For example, 361 becomes 1.
        /// </summary>
        private float ClampAngle(float angle, float min, float max)
        {
            if (angle < -360f)
            {
                angle += 360f;
            }
            if (angle > 360f)
            {
                angle -= 360f;
            }
            return Mathf.Clamp(angle, min, max);
        }

        /// <summary>
        /// Resets the rotation state on every call. Passing startRotating false hands control to
        /// the player at once and skips the automatic spin.
        /// </summary>
        public void RenderCollectedObject(GameObject g, bool startRotating = true)
        {
            _rotationY = 0f;
            _rotationZ = 0f;
            _playerRotateIt = false;
            Rotator.localPosition = Vector3.zero;
            Rotator.localRotation = Quaternion.identity;
            _collectedObj = Instantiate(g);
            // Assigning transform.parent keeps the world pose, so the local position and rotation
            // are reset to zero afterwards.
            _collectedObj.transform.parent = Rotator;
            _collectedObj.layer = Rotator.gameObject.layer;
            _collectedObj.transform.localPosition = Vector3.zero;
            _collectedObj.transform.localRotation = Quaternion.identity;
            // The camera is not enabled here; Update turns it on once a message is visible.
            _playerRotateIt = !startRotating;
        }

        [ExposeMethodInEditor]
        public void RenderCompletedOrb()
        {
            RenderCollectedObject(CompletedOrb, true);
        }
    }
}
