/*
 * Forwards a player's contact with this trigger to the AI's brain, then ignores further player
 * contacts for ReleaseDelay seconds, so repeated contacts within that window count once.
 */
using UnityEngine;
 
namespace GARVALIX
{
    public class GARVALIX_ArmTrigger : MonoBehaviour
    {
        public float ReleaseDelay = 0.1f;
        public GARVALIX AIComponent;
        private bool hitted;
		
        void OnTriggerEnter(Collider other)
        {
            if (!hitted && other.tag == "Player")
            {
                hitted = true;
                if (AIComponent != null && AIComponent.Brain != null)
                    AIComponent.Brain.OnTriggerEnter(other);
                Invoke("releaseEvent", ReleaseDelay);
            }
        }
		
        void releaseEvent()
        {
            hitted = false;
        }
    }
}
