/*
 * Sets the player's grass or puddle flag, chosen by Type, when a Player-tagged collider enters
 * this trigger, and clears it when one leaves.
 */
using UnityEngine;
using Welmerio.Player;

public class Welmerio_FootstepArea : MonoBehaviour
{
    public AreaType Type;
    public enum AreaType
    {
        Grass,
        Puddle,
    }

    /// <summary>
    /// Both handlers need the player control singleton to exist whenever a Player-tagged collider
    /// crosses the trigger.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            if (Type == AreaType.Grass)
            {
                Welmerio_PlayerControl.Instance.PStates.IsInsideGrassArea = true;
            }
            if (Type == AreaType.Puddle)
            {
                Welmerio_PlayerControl.Instance.PStates.IsInsidePuddleArea = true;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            if (Type == AreaType.Grass)
            {
                Welmerio_PlayerControl.Instance.PStates.IsInsideGrassArea = false;
            }
            if (Type == AreaType.Puddle)
            {
                Welmerio_PlayerControl.Instance.PStates.IsInsidePuddleArea = false;
            }
        }
    }
}
