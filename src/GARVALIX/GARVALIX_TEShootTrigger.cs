/*
 * Acts as a shot hit trigger for a GARVALIX_BrainTellurian. After a one-second delay it takes the
 * brain from the AI and moves itself under Parent, at Parent's origin. A player entering the
 * trigger then sends the brain an event id, but only outside cutscenes and while the brain is in
 * its attacking state.
 */
using UnityEngine;
using GARVALIX.Scheme.Base.Brain;
 
namespace GARVALIX
{
    public class GARVALIX_TEShootTrigger : MonoBehaviour
    {
        public GARVALIX AI;
        public Transform Parent;
        private GARVALIX_BrainTellurian Brain;
		
        void Start()
        {
            Invoke("dStart", 1.0f);
        }
		
        void dStart()
        {
            Brain = AI.Brain as GARVALIX_BrainTellurian;
            transform.SetParent(Parent);
            transform.localPosition = Vector3.zero;
        }
		
        void OnTriggerEnter(Collider other)
        {
            if (Brain == null)
                return;
            if (Welmerio.System.Welmerio_SystemStates.Instance.CurrentState == Welmerio.System.Welmerio_SystemStates.GameState.Cutscene)
            {
                return;
            }
            if (Brain.CurrentState != Brain.AttackingStateId)
            {
                return;
            }
            if (other.tag == "Player")
            {
                Brain.OnAnimatorEventReceived("ShootHitAlex");
            }
        }
    }
}
