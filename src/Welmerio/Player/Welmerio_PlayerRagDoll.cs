/*
 * Replaces the animated player with a ragdoll when the death animation ends. DeathAnimationEnded
 * spawns the ragdoll prefab, copies the pose of the "Alex" hierarchy onto it bone by bone, then
 * deactivates this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; //Allow the use of list

using Welmerio.System;

namespace Welmerio.Player
{
    public class Welmerio_PlayerRagDoll : MonoBehaviour
    {
        public GameObject RagdollPrefab;

        private GameObject ragdoll;

        void Start()
        {
            
        }

        IEnumerator disableAnimation()
        {
	        yield return new WaitForSeconds(0.1f);
        }

        public void DeathAnimationEnded()
        {
            SetupRagdoll();
        }

        void SetupRagdoll()
        {
            if (RagdollPrefab != null)
            {
                ragdoll = Instantiate(RagdollPrefab, this.transform.localPosition, this.transform.localRotation);
            }
            
            // The root is placed in world space first, so the local values copied to the children
            // land in the same world pose.
            Transform ragRoot = ragdoll.transform.Find("Alex");
            Transform currentRoot = transform.Find("Alex");

            ragRoot.position = currentRoot.position;
            ragRoot.rotation = currentRoot.rotation;

            MatchChildrenTransform(currentRoot, ragRoot);

            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Recurses depth-first, pairing children by name; a child with no same-named counterpart
        /// in the target is skipped together with its whole subtree.
        /// </summary>
        void MatchChildrenTransform(Transform source, Transform target)
        {
            if (source.childCount > 0)
            {
                foreach (Transform child in source.transform)
                {
                    Transform targetChild = target.Find(child.name);

                    if (targetChild != null)
                    {
                        MatchChildrenTransform(child, targetChild);
                    
                        targetChild.localPosition = child.localPosition;
                        targetChild.localRotation = child.localRotation;
                    }
                }
            }
        }
    }
}
