using JetBrains.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Controls
{
	/// <summary>
	/// This class can be used for rendering a custom label style decoration on top of labels in the graph.
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class LabelStyleDecorationInstaller : ICanvasObjectInstaller, ISelectionIndicatorInstaller, IHighlightIndicatorInstaller, IFocusIndicatorInstaller
	{
		private StyleDecorationZoomPolicy zoomPolicy;
		private InsetsD padding;
		private ILabelStyle labelStyle;

		/// <summary>
		/// Instantiates a new installer with default values.
		/// </summary>
		public LabelStyleDecorationInstaller()
		{
			// The defaults are a default label style, padding of 5 on every side and view
			// coordinates, so the mark keeps its size while zooming.
			LabelStyle = new DefaultLabelStyle();
			Padding = new InsetsD(5);
			ZoomPolicy = StyleDecorationZoomPolicy.ViewCoordinates;
		}

	    /// <summary>
		/// Gets or sets a value that determines how this style decoration deals with zoom changes.
		/// </summary>
		[NotNull]
		public StyleDecorationZoomPolicy ZoomPolicy
	    {
			get { return zoomPolicy; }
			set { zoomPolicy = value; }
		}

	    /// <summary>
		/// Gets or sets an optional padding space added around the label's layout.
		/// </summary>
		[NotNull]
		public InsetsD Padding
		{
			get { return padding; }
			set { padding = value; }
		}

		/// <summary>
		/// Gets or sets the style to be used for the decoration.
		/// </summary>
		[NotNull]
		public ILabelStyle LabelStyle
		{
            get { return labelStyle; }
            set { labelStyle = value; }
        }

		public ICanvasObject AddCanvasObject(ICanvasContext context, ICanvasObjectGroup group, object item)
		{
			var label = item as ILabel;
		    if (label != null)
			{
				// The current ZoomPolicy and Padding are copied into a new decorator for each
				// label, so later changes affect only labels decorated after them.
				var style = new IndicatorLabelStyleDecorator(LabelStyle) {ZoomPolicy = ZoomPolicy, Padding = Padding};
				// Anything that is not a label gets no decoration, and null is returned.
				return group.AddChild(item, new DecorationLabelPaintable(style));
			}
			return null;
		}
	}
}
