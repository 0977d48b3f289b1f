// Stand-in for UnityEngine.Canvas and UnityEngine.CanvasGroup: plain components. A canvas group keeps its alpha and
// flags; Selectable.IsInteractable honours `interactable`.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Behaviour
	{
		float _alpha = 1f;

		public float alpha
		{
			get { return _alpha; }
			set { _alpha = Mathf.Clamp01(value); }
		}

		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
}
