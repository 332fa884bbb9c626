/*
 * Serializable block entry pairing a block object with its target rotation.
 */
using UnityEngine;

namespace Welmerio.Puzzles
{
    [global::System.Serializable]
    public class PillarBlocksG
    {
        public GameObject BlockGo;
        public Vector3 FinalRotation;
    }
}
