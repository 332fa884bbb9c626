/*
 * Data shape for the voice-over timing file that XmlSerializer reads. Each public array holds the
 * lines of one cutscene or in-game sequence. The field names must match the element names in the
 * XML for the arrays to be filled.
 */
using System.Xml.Serialization;
using System.Reflection;

namespace Welmerio.VoiceOver
{
	[global::System.Serializable, Obfuscation( Exclude = false )]
	public class Welmerio_VoiceOver
	{
        /// <summary>
        /// One voice line read from XML attributes. Id names the sound event and subtitle. Delay is
        /// the wait in seconds before the line and Length the wait after it.
        /// </summary>
        [global::System.Serializable]
        public class VoiceOver
        {
            [XmlAttribute]
            public string Id;
            [XmlAttribute]
            public float Delay;
            [XmlAttribute]
            public float Length;
        }

        public VoiceOver[] CUTSCENE_1a_The_strand;
        public VoiceOver[] CUTSCENE_1b_The_car;
        public VoiceOver[] CUTSCENE_1c_Granny_s_room;
        public VoiceOver[] CUTSCENE_2a_Xmas_the_kitchen;
        public VoiceOver[] CUTSCENE_2b_Xmas_the_lower_corridor;
        public VoiceOver[] CUTSCENE_3_Ending_I;
        public VoiceOver[] CUTSCENE_4_Ending_II;
        public VoiceOver[] CUTSCENE_5_Ending_III;
        public VoiceOver[] CUTSCENE_6_Ending_IV;
        public VoiceOver[] CUTSCENE_7_Ending_V;
        public VoiceOver[] CUTSCENE_8_Ending_VI;
        public VoiceOver[] CUTSCENE_9_Pietro_saves_Alex;

        public VoiceOver[] INGAME_1_The_radio_speaks_to_Alex;
        public VoiceOver[] INGAME_2_The_messages_from_Nina;
        public VoiceOver[] INGAME_3_The_phone_call;
        public VoiceOver[] INGAME_4_Nina_replies;
        public VoiceOver[] INGAME_4_Nina_replies_b;
        public VoiceOver[] INGAME_5_Nina_tells_of_Oediphus;
        public VoiceOver[] INGAME_6_Nina_tells_of_Pinocchio;
        public VoiceOver[] INGAME_7_The_Blue_Fairy_talks_again;
        public VoiceOver[] INGAME_8_The_King_of_Thebes_babbles;
        public VoiceOver[] INGAME_9_Valentina_screams_of_anger;
        public VoiceOver[] INGAME_10_Pietro_s_dialogue;
        public VoiceOver[] INGAME_11_Nina_talks_King_of_Thebes;
    }
}
