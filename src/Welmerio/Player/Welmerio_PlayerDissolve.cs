/*
 * Animates a dissolve on the materials in Materials: it resets _DissolveAmount to 0, raises it by
 * 0.005 each frame until it reaches 1, then destroys its own GameObject.
 */
using System.Collections;
using UnityEngine;

namespace Welmerio.Player
{
    public class Welmerio_PlayerDissolve : MonoBehaviour
    {
        /// <summary>
        /// Materials whose _DissolveAmount is driven; changes here apply to every renderer that
        /// uses the same material asset.
        /// </summary>
        public Material[] Materials;

        /// <summary>
        /// One cached yield instruction, reused for every wait instead of allocating a new one each
        /// frame.
        /// </summary>
        WaitForEndOfFrame frm = new WaitForEndOfFrame();

        private void Awake()
        {
            // Reset in Awake so the object starts fully visible, even though the materials keep
            // the last value from an earlier dissolve.
            for (int i = 0; i < Materials.Length; i++)
            {
                Materials[i].SetFloat("_DissolveAmount", 0);
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            StartCoroutine(waitDestroy());
        }

        IEnumerator waitDestroy()
        {
            yield return frm;

            float amount = 0;
            
            while(amount < 1)
            {
                // Steps of 0.005 take about 200 frames to go from 0 to 1, so the effect's length
                // depends on frame rate.
                amount += 0.005f;

                if (amount > 1)
                    amount = 1;

                for (int i = 0; i < Materials.Length; i++)
                {
                    Materials[i].SetFloat("_DissolveAmount", amount);
                }

                yield return frm;
            }

            yield return frm;

            // Destroys the whole object after one more frame at full dissolve.
            Destroy(this.gameObject);
        }
    }
}
