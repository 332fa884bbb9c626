/*
 * Saved state of one door: its Id, a locked flag and an open flag.
 */
using System;

namespace Welmerio.System
{
	[Serializable]
	public class Welmerio_ProfileDoor
	{
		public int Id;
		public bool IsLocked;
		public bool IsOpen;
	}
}
