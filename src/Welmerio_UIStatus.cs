/*
 * Displays a save slot's name, death count, page count and collected-object count, refreshing the
 * texts about every two seconds. Slot -1 reads the current in-memory profile and labels it
 * TEMPORARY; slots 0 to 4 read the saved profile at that index.
 */
using UnityEngine;

using Welmerio.System;

public class Welmerio_UIStatus : MonoBehaviour {

    public UnityEngine.UI.Text Slotname;
    public UnityEngine.UI.Text Deaths;
    public UnityEngine.UI.Text Pages;
    public UnityEngine.UI.Text Objects;

    [Range(-1, 4)]
    public int Slot = -1;
    private float timer;

    void Update () {
        
        if(Welmerio_ProfileManager.Instance == null) {
            return;
        }

        // timer is checked before it grows, so the first refresh comes after about 2 s of frames
        // and each later one about 2 s after the reset to 0.
        if(this.timer >= 2.0f) {

            this.timer = 0.0f;

            // With no current profile, slot -1 leaves the texts unchanged.
            if(this.Slot < 0) {

                if( Welmerio_ProfileManager.Instance.CurrentProfile != null) {

                    this.Slotname.text = "TEMPORARY";
                    this.Deaths.text = "Deaths: " + Welmerio_ProfileManager.Instance.CurrentProfile.TotalDeath.ToString();
                    this.Pages.text = "Pages: " + Welmerio_ProfileManager.Instance.CurrentProfile.CollectedPages.Count.ToString();
                    this.Objects.text = "Objects: " + this.ObjCollected(Welmerio_ProfileManager.Instance.CurrentProfile).ToString();
                }
           
            } else {

                this.Slotname.text = "Slot " + this.Slot.ToString();
                this.Deaths.text = "Deaths: " + Welmerio_ProfileManager.Instance.ProfileSaveData.Data[this.Slot].TotalDeath.ToString();
                this.Pages.text = "Pages: " + Welmerio_ProfileManager.Instance.ProfileSaveData.Data[this.Slot].CollectedPages.Count.ToString();
                this.Objects.text = "Objects: " + this.ObjCollected(Welmerio_ProfileManager.Instance.ProfileSaveData.Data[this.Slot]).ToString();
            }
        }

        this.timer += Time.deltaTime;
	}

    /// <summary>
    /// Counts entries whose Collected flag is set; an empty object list gives 0.
    /// </summary>
    private int ObjCollected(Welmerio_Profile prf) {

        int result = 0;

        for(int i = 0; i < prf.Objects.Count; i++) {

            if(prf.Objects[i].Collected) {
                result += 1;
            }
        }

        return result;
    }
}
