// Stand-in for UnityEngine.Canvas and UnityEngine.CanvasGroup (Unity engine, not available here): a canvas only switches its UI on and
// off (a disabled one takes no clicks); a group keeps its alpha and whether its objects take input and clicks.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
	}

	// interactable false makes every Selectable below non-interactable; blocksRaycasts false lets no click reach below.
	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField]
		float m_Alpha = 1f;
		[SerializeField]
		bool m_Interactable = true;
		[SerializeField]
		bool m_BlocksRaycasts = true;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public bool blocksRaycasts
		{
			get { return m_BlocksRaycasts; }
			set { m_BlocksRaycasts = value; }
		}
	}
}
