/*
 * Reports a player's contact with an arm collider to a GARVALIX_BrainThebes as a right-arm or
 * left-arm hit, then ignores further player contacts for one second. ActivateHit switches the
 * collider on or off, finding it on first use.
 */
using UnityEngine;
using GARVALIX.Scheme.Base.Brain;
 
namespace GARVALIX
{
    public class GARVALIX_TBArmTrigger : MonoBehaviour
    {
        public GARVALIX_BrainThebes Brain;
        public int Side = -1;
        private bool hitted;
        private Collider col;
		
        void OnTriggerEnter(Collider other)
        {
            if (Brain == null)
                return;
            if (!hitted && other.tag == "Player")
            {
                hitted = true;
                // Any positive Side means the right arm; zero and the default -1 mean the left.
                if (Side > 0)
                {
                    Brain.AttackHitRightArm(other);
                }
                else
                {
                    Brain.AttackHitLeftArm(other);
                }
				
                Invoke("releaseEvent", 1.0f);
            }
        }
		
        public void ActivateHit(bool v)
        {
            if (col == null)
                col = gameObject.GetComponent<Collider>();
            col.enabled = v;
        }
		
        void releaseEvent()
        {
            hitted = false;
        }
    }
}
