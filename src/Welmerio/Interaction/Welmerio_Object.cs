/*
 * Defines the numeric ids that name each game item, as an enum nested in a serializable class so
 * code refers to it as Welmerio_Object.Id.
 */
using System;
using UnityEngine;

namespace Welmerio.Interaction
{
    [Serializable]
    public class Welmerio_Object
    {
        /// <summary>
        /// List of objects
        /// </summary>
        public enum Id
        {
            /// <summary>
            /// Ids run without gaps from 0 to 42, so the 43 items fit one slot each in an array
            /// indexed by the id.
            /// </summary>
            OldGodsAmulet = 0,
            Backpack = 1,
            Flashlight = 2,
            BatteryCharger = 3,
            Battery = 4,
            Book1 = 5,
            Book2 = 6,
            Book3 = 7,
            Book4 = 8,
            LightDisc1 = 9,
            LightDisc2 = 10,
            LightDisc3 = 11,
            FlowerPainting1 = 12,
            FlowerPainting2 = 13,
            FlowerPainting3 = 14,
            FlowerPainting4 = 15,
            SwanAmuletPart1 = 16,
            SwanAmuletPart2 = 17,
            Sword = 18,
            ToyClaw = 19,
            OrbHalf1 = 20,
            OrbHalf2 = 21,
            OrbHalf3 = 22,
            HealthString = 23,
            Diningroomkey = 24,
            Entrancekey = 25,
            Shackkey = 26,
            Carkey = 27,
            ArtRoomKey = 28,
            BasementKey = 29,
            Greenhousekey = 30,
            KitchenKey = 31,
            GasGallon = 32,
            CompletedOrb = 33,
            BurningCrimsonTotem = 34,
            GoldenWombTotem = 35,
            TellurianTotem = 36,
            MoonchildTotem = 37,
            Crank = 38,
            TeddyHead = 39,
            TeddyBody = 40,
            TeddyLegs = 41,
            /// <summary>
            /// SwanHeart holds the highest value; give new items the next number after it, since
            /// Unity stores serialized enum fields as their integers and renumbering would remap
            /// saved values.
            /// </summary>
            SwanHeart = 42,
            // Not an item: it lies below every id, so a pickable set to it is never looked up.
            None = -1
        }
    }
}
