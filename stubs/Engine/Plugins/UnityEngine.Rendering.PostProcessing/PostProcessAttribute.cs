// Stand-in for the post-processing module's effect registration (UnityEngine.Rendering.PostProcessing):
// names the renderer of an effect's settings and where in the frame it is drawn.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
	public enum PostProcessEvent
	{
		BeforeTransparent,
		BeforeStack,
		AfterStack
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class PostProcessAttribute : Attribute
	{
		public readonly Type renderer;
		public readonly PostProcessEvent eventType;
		public readonly string menuItem;
		public readonly bool allowInSceneView;

		public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true)
		{
			this.renderer = renderer;
			this.eventType = eventType;
			this.menuItem = menuItem;
			this.allowInSceneView = allowInSceneView;
		}
	}
}
