/*
 * Counts frames while the system manager's FPS flag is on and draws the latest one-second count in
 * the screen's top-left corner.
 */
using UnityEngine;
using Welmerio.System;

public class RFX4_FPS : MonoBehaviour
{
    private float timeleft;
    private float fps;
    private int frames;
    readonly GUIStyle guiStyleHeader = new GUIStyle();

    void Awake()
    {
        guiStyleHeader.fontSize = 14;
        guiStyleHeader.normal.textColor = new Color(1, 1, 1);
    }

    void OnGUI()
    {
        if (Welmerio_SystemManager.Instance == null || !Welmerio_SystemManager.Instance.SHOW_FPS)
        {
            return;
        }

        GUI.Label(new Rect(0, 0, 60, 30), ((int)fps).ToString(), guiStyleHeader);
    }

    void Update()
    {
        if (Welmerio_SystemManager.Instance == null || !Welmerio_SystemManager.Instance.SHOW_FPS)
        {
            return;
        }
        timeleft -= Time.deltaTime;
        frames++;
        // timeleft starts at 0, so the first counted frame resets at once and shows 1; after that
        // each reading covers about one second of frames.
        if (timeleft <= 0.0)
        {
            fps = this.frames;
            timeleft = 1f;
            frames = 0;
        }
    }

}
