using UnityEngine;
 
namespace GARVALIX
{
    public class GARVALIX_Trigger : MonoBehaviour
    {
        public GARVALIX AIComponent;
 
        void Start()
        {
            // With the field empty, the GARVALIX must sit on the direct parent.
            if (AIComponent == null)
                AIComponent = transform.parent.gameObject.GetComponent<GARVALIX>();
        }
 
        void OnTriggerEnter(Collider other)
        {
            AIComponent.CustomOnTriggerEnter(other);
        }
 
        /// <summary>
        /// Stay events are not forwarded, only enter and exit.
        /// </summary>
        void OnTriggerExit(Collider other)
        {
            AIComponent.CustomOnTriggerExit(other);
        }
    }
}
