// The host's part for what the player meets in lab_01: a candy that is eaten on sight (not meant
// for the inventory; turn back-left with MouseX=-45 to see it) and the "Dummy" trigger that clears
// the hint (left of the run hint: walk forward to it, then left).
using UnityEngine;

namespace Example
{
    public static partial class Level
    {
        public static GameObject candy, dummy;

        /// <summary>Builds the player's objects of lab_01; Lab01 calls it.</summary>
        public static void PlayerObjects()
        {
            candy = Place(prefabs["Candy"], new Vector3(-1.2f, 1.6f, -1.2f));
            candy.GetComponent<Item>().forInventory = false;

            dummy = new GameObject("Dummy");
            dummy.transform.position = new Vector3(-4.5f, 1, 7);
            Box(dummy, new Vector3(2, 2, 0.5f)).isTrigger = true;
        }
    }
}
