/*
 * Acts as an arm hit collider for a GARVALIX_BrainTellurian. One second after Start it disables
 * its collider, takes the brain from the AI and registers itself there. From then on it reports
 * player contacts as left-arm hits, at most once per second, and ActivateHit switches the collider
 * on or off.
 */
using UnityEngine;
using GARVALIX.Scheme.Base.Brain;
 
namespace GARVALIX
{
    public class GARVALIX_TEArmTrigger : MonoBehaviour
    {
        public GARVALIX AI;
        private GARVALIX_BrainTellurian Brain;
        private bool hitted;
        private Collider col;
		
        void Start()
        {
            if (col == null)
                col = gameObject.GetComponent<Collider>();
            // GARVALIX creates its brain in its own Start, so reading it here could find null; the
            // one-second delay lets that run first.
            Invoke("dStart", 1.0f);
        }
		
        void dStart()
        {
            col.enabled = false;
            Brain = AI.Brain as GARVALIX_BrainTellurian;
            Brain.RegisterArmCollider(this);
        }
		
        void OnTriggerEnter(Collider other)
        {
            // Contacts that arrive before dStart has set the brain are ignored.
            if (Brain == null)
                return;
            if (!hitted && other.tag == "Player")
            {
                hitted = true;
                Brain.AttackHitLeftArm(other);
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
