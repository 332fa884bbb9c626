// Stand-in for UnityEngine.AvatarIKGoal and UnityEngine.HumanBodyBones (Unity engine, not available here): the members the
// game names, with Unity's values.
namespace UnityEngine
{
	public enum AvatarIKGoal
	{
		LeftHand = 2,
		RightHand = 3
	}

	public enum HumanBodyBones
	{
		Hips = 0,
		Chest = 8,
		Head = 10,
		RightHand = 18
	}
}
