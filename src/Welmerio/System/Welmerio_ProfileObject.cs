/*
 * Serializable save record for one object's collected and inventory state.
 */
using System;

namespace Welmerio.System
{
    [Serializable]
    public class Welmerio_ProfileObject
    {
        /// <summary>
        /// Must equal the entry's list index, because profile lookups index Objects by id.
        /// </summary>
        public int Id;
        public bool Collected;
        public bool AtInventory;
        public int Count;
    }
}
