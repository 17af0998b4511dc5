/*
 * Provides one shared label renderer that draws nothing and is never hit by a click or a marquee,
 * yet answers every renderer query with a fixed shared object. No method reads its label or style
 * arguments, so the single Instance can serve any number of labels and styles.
 */
using System.Reflection;
using zaldaNia.Geometry;
using zaldaNia.GraphML;

namespace zaldaNia.Graph.Styles
{
	/// <summary>
	/// A label style renderer that does not render anything.
	/// </summary>
	[GraphML(XmlNamespace = "http://www.zaldania.com/xml/jalsatro-common/3.0"), SingletonSerialization]
	[Obfuscation(Exclude = true, ApplyToMembers = false, StripAfterObfuscation = false)]
	public sealed class VoidLabelStyleRenderer : ILabelStyleRenderer
	{
		/// <summary>
		/// Built once and returned by GetContext for every label, so all lookups share one context
		/// that offers VoidLabelHelper.Instance under the ILabelHelper type.
		/// </summary>
		private static readonly IContext CONTEXT = LookupDecorator.Create(VoidLabelHelper.Instance, typeof(ILabelHelper));

		#region rendering behavior instance

		/// <summary>
		/// Gets the singleton instance of this label renderer.
		/// </summary>
		[GraphML(Name = "Instance"), Nonnull]
		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public static readonly ILabelStyleRenderer Instance = new VoidLabelStyleRenderer();

		#region Ctor

		/// <summary>
		/// Private, so the static Instance is the only renderer of this type.
		/// </summary>
		private VoidLabelStyleRenderer()
		{
		}

		#endregion

		#endregion

		public SizeD GetPreferredSize(ILabel label, ILabelStyle style)
		{
			// The label's text and style are not consulted, so every label gets the same empty
			// size.
			return SizeD.Empty;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public ICanvasObjectUI GetVisualCreator(ILabel label, ILabelStyle style)
		{
			return VoidVisualCreator.INSTANCE;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public ILabelBoundsProvider GetBoundsProvider(ILabel label, ILabelStyle style)
		{
			return DefaultLabelBoundsProvider.INSTANCE;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public IVisibilityTestable GetVisibilityTestable(ILabel label, ILabelStyle style)
		{
			return VisibilityTestables.ALWAYS;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public IHitTestable GetHitTestable(ILabel label, ILabelStyle style)
		{
			// The label counts as visible, but hit and marquee tests never succeed, so it cannot
			// be picked or selected.
			return HitTestables.NEVER;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public IMarqueeTestable GetMarqueeTestable(ILabel label, ILabelStyle style)
		{
			return MarqueeTestables.NEVER;
		}

		[Obfuscation(Exclude = true, StripAfterObfuscation = false)]
		public IContext GetContext(ILabel label, ILabelStyle style)
		{
			return CONTEXT;
		}
	}
}
