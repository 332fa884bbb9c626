/*
 * Drives one dial of an on-screen code lock. Each item cycles through the Options string array of
 * the puzzle it is wired to (Roulette, Temple or Sphynx) and shows the chosen string in TextField.
 * For Roulette and Sphynx, it also asks the puzzle to validate after every change. Selecting a
 * dial only recolours the text and shows the up and down arrows. PressUp and PressDown wrap the
 * index and stop working once the wired puzzle is solved.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Welmerio.Puzzles {
	public class SquareIndexes {
		public int i, j;
	}

	public class Welmerio_PuzzleRouletteItem : MonoBehaviour {
        [HideInInspector]
		public Welmerio_Puzzle_Roulette Roulette;
        public Welmerio_Puzzle_TempleEntrance Temple;
        public Welmerio_Puzzle_SphynxStaches Sphynx;

		[HideInInspector] public string SelectedOption = string.Empty;
		[Header ("Campo de texto da opção")]
		public Text TextField;
		public Image RoulletImage, UpImage, DownImage;

		/// <summary>
		/// Index into the wired puzzle's Options. SetupItem keeps it as it is; only ResetOption
		/// sets it back to zero.
		/// </summary>
		int selectedOptionIndex;

		public void SetupItem () {
			SelectedOption = string.Empty;
			setOptionValue ();
		}

		public void SelectIt ( Color c ) {
			TextField.color = c;
			UpImage.enabled = true;
			DownImage.enabled = true;
		}

		public void UnSelectIt ( Color c ) {
			TextField.color = c;
			UpImage.enabled = false;
			DownImage.enabled = false;
		}

		public void ResetOption () {
			selectedOptionIndex = 0;
			SelectedOption = string.Empty;
			setOptionValue ();
		}

		public void PressUp () {

			if ( Roulette != null && Roulette.Solved )
				return;

            if(Temple != null && Temple.Solved)
                return;

            if(Sphynx != null && Sphynx.Solved)
                return;

            // If more than one puzzle is wired, the later checks win: Sphynx overrides Temple,
            // which overrides Roulette. setOptionValue uses the same order to pick which Options
            // array it reads.
            int max = 0;

            if ( Roulette != null )
                max = Roulette.Options.Length;

            if ( Temple != null )
                max = Temple.Options.Length;

            if(Sphynx != null)
                max = Sphynx.Options.Length;

            // Wraps forward: with four options, index 3 goes to 0, and any other index steps up by
            // one.
            if ( selectedOptionIndex == max-1 )
				selectedOptionIndex = 0;
			else
				selectedOptionIndex++;

            if (Temple != null )
                AkSoundEngine.PostEvent("play_sx_ui_shadowpuzzle_select",this.gameObject);
            else
                AkSoundEngine.PostEvent("play_sx_int_item_jewelrybox_dial_click",this.gameObject); 
            setOptionValue ();
		}

		public void PressDown () {

			if(Roulette!=null && Roulette.Solved)
				return;

            if(Temple != null && Temple.Solved)
                return;

            if(Sphynx != null && Sphynx.Solved)
                return;

            int max = 0;

            if(Roulette != null)
                max = Roulette.Options.Length;

            if ( Temple != null )
                max = Temple.Options.Length;

            if(Sphynx != null)
                max = Sphynx.Options.Length;

            // Wraps backward: with four options, index 0 goes to 3.
            if ( selectedOptionIndex > 0 )
				selectedOptionIndex--;
			else
				selectedOptionIndex = max -1;

            if(Temple!=null)
                AkSoundEngine.PostEvent("play_sx_ui_shadowpuzzle_select",this.gameObject);
            else
                AkSoundEngine.PostEvent("play_sx_int_item_jewelrybox_dial_click",this.gameObject); 
            setOptionValue ();
		}

		void setOptionValue () {
            if ( Roulette != null )
                SelectedOption = Roulette.Options[selectedOptionIndex];

            if ( Temple != null ) 
                SelectedOption = Temple.Options[selectedOptionIndex];

            if(Sphynx != null)
                SelectedOption = Sphynx.Options[selectedOptionIndex];
           
			TextField.text = SelectedOption;

            // Temple is not asked to validate here, so a temple dial only updates its shown text.
            if(Roulette != null)
                Roulette.ValidateAnswer();

            if(Sphynx != null)
                Sphynx.ValidateAnswer();
		}
	}
}
