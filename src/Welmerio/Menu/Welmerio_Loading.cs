/*
 * A loading overlay held as a singleton. Inside one Group it can show a tips screen with a random
 * tip and image, a plain black screen, or an in-game black screen, together with a spinning icon.
 * The Show methods turn on Group and choose one child group, and the Hide methods turn them off.
 * Update spins the icon while loadingIconVisible is set and hides the icon otherwise. SetProgress
 * shows a percentage only from 90 up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Welmerio.Menu {

    public class Welmerio_Loading : MonoBehaviour
    {
        public static Welmerio_Loading Instance;

        public Text PercentageText;
        public Text LoadingTipText;

        public CanvasGroup Group;

        [Header("Images")]
        public Image LoadingImage;
        public Sprite[] LoadingImages;

        [Header("Groups")]
        public GameObject TipsGroup;
        public GameObject BlackGroup;
        public GameObject InGameBlackScreenGroup;

        [Header("Loading Icon")]
        public RectTransform LoadingIcon;
        /// <summary>
        /// Read by Update each frame to spin or hide the icon.
        /// </summary>
        bool loadingIconVisible = false;
        GameObject loadingIconGO;
        readonly WaitForEndOfFrame frame = new WaitForEndOfFrame();

        #region Awake
        void Awake()
        {
            // A newer instance wins: the GameObject of the existing one is destroyed and this
            // object becomes Instance.
            if (Instance == null) { Instance = this; }
            else
            {
                Destroy(Instance.gameObject);
                Instance = null;
            }

            Instance = this;

            // All child groups start hidden.
            TipsGroup.SetActive(false);
            BlackGroup.SetActive(false);
            InGameBlackScreenGroup.SetActive(false);
        }
        #endregion

        #region Update

        void Update()
        {
            if(loadingIconVisible)
            {
                if(loadingIconGO == null) { loadingIconGO = LoadingIcon.gameObject; }
                if(loadingIconGO.activeSelf == false) { loadingIconGO.SetActive(true); }
                // Turns 140 degrees per second whatever the frame rate; a 0.02 s frame turns it
                // 2.8 degrees.
                LoadingIcon.Rotate(0f, 0f, 140f * Time.deltaTime);
            }
            else if (loadingIconGO != null && loadingIconGO.activeSelf == true) { loadingIconGO.SetActive(false); }
        }
        #endregion

        #region Show Tip
        public void ShowLoadingTips()
        {
            PercentageText.text = string.Empty;
            loadingIconVisible = true;
            Welmerio.System.Welmerio_SystemStates.Instance.SetState(Welmerio.System.Welmerio_SystemStates.GameState.Loading);
            Group.gameObject.SetActive(true);
            InGameBlackScreenGroup.SetActive(false);
            TipsGroup.SetActive(true);
            BlackGroup.SetActive(false);


            // The tip is set only when a language definition exists; otherwise the previous text
            // stays. With ints, Random.Range excludes its upper bound, so any index from 0 to
            // Length-1 can be picked.
            if(System.Welmerio_SystemManager.Instance != null && System.Welmerio_SystemManager.Instance.LanguageDefinition != null)
            {
                string[] loadingTips = System.Welmerio_SystemManager.Instance.LanguageDefinition.Game_Tips.LoadingTips;
                LoadingTipText.text = loadingTips[Random.Range(0, loadingTips.Length)];
            }

            // The image is chosen independently of the tip.
            LoadingImage.sprite = LoadingImages[Random.Range(0, LoadingImages.Length)];

            // 0.1s fade-in; no DisableAfter, so the group stays active until HideLoading.
            StartCoroutine(FadeObject(0f, 1.0f, 0.1f, Group));
            AkSoundEngine.PostEvent("play_sx_amb_loading_screen", this.gameObject);
        }
        #endregion

        #region Show Black Loading
        public void ShowBlackLoading()
        {
            // Unlike the tips screen, this shows at full alpha at once, with no fade, no sound and
            // no state change.
            loadingIconVisible = true;

            Group.gameObject.SetActive(true);
            InGameBlackScreenGroup.SetActive(false);
            TipsGroup.SetActive(false);
            BlackGroup.SetActive(true);

            Group.gameObject.SetActive(true);
            Group.alpha = 1f;
            Group.interactable = true;
            Group.blocksRaycasts = true;

            PercentageText.text = string.Empty;

        }
        #endregion

        #region Show InGame Black Screen
        /// <summary>
        /// This only switches child groups and does not turn on Group, so it shows only while Group
        /// is already active.
        /// </summary>
        public void ShowInGameBlackScreen()
        {
            TipsGroup.SetActive(false);
            BlackGroup.SetActive(false);
            InGameBlackScreenGroup.SetActive(true);

        }
        #endregion

        #region Hide InGame Black Screen
        public void HideInGameBlackScreen()
        {
            InGameBlackScreenGroup.SetActive(false);
        }

        #endregion

        #region Show Loading Icon Only
        /// <summary>
        /// Shows the icon alone: every child group off, Group on at full alpha.
        /// </summary>
        public void ShowLoadingIconOnly()
        {
            Group.gameObject.SetActive(true);

            InGameBlackScreenGroup.SetActive(false);
            TipsGroup.SetActive(false); 
            BlackGroup.SetActive(false);

            Group.alpha = 1f;

            if (loadingIconGO == null) { loadingIconGO = LoadingIcon.gameObject; }
            if (loadingIconGO.activeSelf == false) { loadingIconGO.SetActive(true); }

            loadingIconVisible = true;
        }
        #endregion

        #region Hide Loading Icon
        /// <summary>
        /// Hides the whole Group at once; the child groups are left as they are.
        /// </summary>
        public void HideLoadingIcon()
        {
            loadingIconVisible = false;
            Group.alpha = 0f;
            Group.gameObject.SetActive(false);
        }
        #endregion

        #region Hide Tip
        /// <summary>
        /// Fades Group out over t seconds, 0.1 by default, and deactivates it at the end. If Group
        /// is already inactive, no fade runs, but the stop sound is still posted.
        /// InGameBlackScreenGroup is not touched here.
        /// </summary>
        public void HideLoading(float t = 0.1f)
        {
            loadingIconVisible = false;
            TipsGroup.SetActive(false);
            BlackGroup.SetActive(false);

            if (this.Group.gameObject.activeSelf)
            {
                StartCoroutine(FadeObject(1.0f, 0f, t, Group, true));
            }

            AkSoundEngine.PostEvent("stop_sx_amb_loading_screen", this.gameObject);
        }
        #endregion

        #region Set Progress
        public void SetProgress(int progress)
        {

            // The percentage appears only from 90 up; 85 leaves the text empty and 93 shows "93%".
            if (progress >= 90)
            {
                PercentageText.text = progress.ToString() + "%";
            }
            else
            {
                PercentageText.text = string.Empty;
            }

        }
        #endregion

        #region Fade Object
        /// <summary>
        /// Makes obj active and interactable for the fade; DisableAfter turns it off again once the
        /// fade ends.
        /// </summary>
        IEnumerator FadeObject(float start, float end, float length, CanvasGroup obj, bool DisableAfter = false)
        {
            if (!obj.gameObject.activeSelf || !obj.interactable)
            {
                obj.gameObject.SetActive(true);
                obj.interactable = true;
                obj.blocksRaycasts = true;
            }

            // With the default 0.1 s at 60 fps, each step is about 0.17, so the fade ends after
            // about 6 frames; the same WaitForEndOfFrame is reused on each frame.
            for (float i = 0.0f; i <= 1.0f; i += Time.deltaTime * (1.0f / length))
            {
                obj.alpha = Mathf.Lerp(start, end, i);
                yield return frame;
            }

            // The loop can stop before i reaches 1, so alpha is set to end here.
            obj.alpha = end;

            if (DisableAfter)
            {
                obj.interactable = false;
                obj.blocksRaycasts = false;
                obj.gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
