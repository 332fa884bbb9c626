/*
 * Calls the matching Go method on the linked elevator when a Player-tagged collider enters; the
 * elevator ignores it while moving or before its puzzle is solved.
 */
using UnityEngine;
using Welmerio.Player;

namespace Welmerio.Interaction
{
	public class Welmerio_ElevatorTriggers : MonoBehaviour 
	{
		public enum Floor
		{
			First,
			Second,
			Third
		}

		public Welmerio_Elevator Elevator;
		public Floor ElevatorFloor;

		private void OnTriggerEnter(Collider other)
		{
			if (other.tag != "Player")
			{
				return;
			}

			switch (ElevatorFloor)
			{
				case Floor.First:
					Elevator.GoFirstFloor();
					break;
				case Floor.Second:
					Elevator.GoSecondFloor();
					break;
				case Floor.Third:
					Elevator.GoThirdFloor();
					break;
			}
		}
	}

}
