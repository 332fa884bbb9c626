/*
 * Keeps a movie texture on a RawImage looping and lets keys adjust the image's RectTransform at
 * runtime. W, X, A and D move it one unit. The Symbol and Interact buttons rotate it 0.25 degrees.
 * Z and C scale it by 0.01. S restores the position captured in Awake, with zero rotation and unit
 * scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class Welmerio_MenuVideo : MonoBehaviour
{
    private MovieTexture mt;
    private RectTransform rt;
    private Vector2 origPos;
	
    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        origPos = rt.anchoredPosition;

        RawImage ri = GetComponent<RawImage>();
        // The cast requires the RawImage's texture to be a MovieTexture.
        mt = (MovieTexture) ri.mainTexture;
    }
    
    private void Update()
    {
        // Whenever playback has stopped, it restarts with looping turned on.
        if (!mt.isPlaying)
        {
            mt.Stop();
            mt.loop = true;
            mt.Play();
        }

        // Move up
        if (Input.GetKeyDown(KeyCode.W))
        {
            rt.Translate(0.0f, 1.0f, 0.0f);
        }

        // Move down
        if (Input.GetKeyDown(KeyCode.X))
        {
            rt.Translate(0.0f, -1.0f, 0.0f);
        }

        // Move left
        if (Input.GetKeyDown(KeyCode.A))
        {
            rt.Translate(-1.0f, 0.0f, 0.0f);
        }

        // Move Right
        if (Input.GetKeyDown(KeyCode.D))
        {
            rt.Translate(1.0f, 0.0f, 0.0f);
        }

        // Reset
        if (Input.GetKeyDown(KeyCode.S))
        {
            rt.anchoredPosition = origPos;
            rt.eulerAngles = Vector3.zero;
            rt.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        // Rotation
        if (Input.GetButtonDown("Symbol"))
        {
            rt.Rotate(0.0f, 0.0f, 0.25f);
        }

        if (Input.GetButtonDown("Interact"))
        {
            rt.Rotate(0.0f, 0.0f, -0.25f);
        }

        // Shrinking stops once x drops below 0.5, so the smallest scale is about 0.49 (0.50 passes
        // the check and becomes 0.49). The return exits Update, so the C check is skipped that
        // frame.
        if (Input.GetKeyDown(KeyCode.Z))
        {
            float scale = rt.localScale.x;
            if (scale < 0.5f)
                return;

            scale -= 0.01f;
            rt.localScale = new Vector3(scale, scale, 1.0f);
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            float scale = rt.localScale.x;
            // Growing stops once x exceeds 1.5, so the largest scale is about 1.51 (1.50 passes
            // the check and becomes 1.51).
            if (scale > 1.5f)
                return;

            scale += 0.01f;
            rt.localScale = new Vector3(scale, scale, 1.0f);
        }
    }
}
