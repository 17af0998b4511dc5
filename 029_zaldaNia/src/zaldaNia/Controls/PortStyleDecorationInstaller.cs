using JetBrains.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Controls
{
	/// <summary>
	/// This class can be used for rendering a custom port style decoration on top of ports in the graph.
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class PortStyleDecorationInstaller : ICanvasObjectInstaller, ISelectionIndicatorInstaller, IHighlightIndicatorInstaller, IFocusIndicatorInstaller
	{
		private StyleDecorationZoomPolicy zoomPolicy;
		private IPortStyle portStyle;

		/// <summary>
		/// Instantiates a new installer with default values.
		/// </summary>
		public PortStyleDecorationInstaller()
		{
			// By default the port is drawn as a 10 by 10 node style, sized in view coordinates so
			// zooming does not change it.
			PortStyle = new NodeStylePortStyleAdapter{RenderSize = new SizeD(10, 10)};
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
		/// Gets or sets the style to be used for the decoration.
		/// </summary>
		[NotNull]
		public IPortStyle PortStyle
		{
			get { return portStyle; }
			set { portStyle = value; }
		}

		public ICanvasObject AddCanvasObject(ICanvasContext context, ICanvasObjectGroup group, object item)
		{
			var port = item as IPort;
		    if (port != null)
			{
				// Each port gets a new decorator that copies the current ZoomPolicy; anything that
				// is not a port yields null.
				var style = new IndicatorPortStyleDecorator(PortStyle) {ZoomPolicy = ZoomPolicy};
				return group.AddChild(item, new DecorationPortPaintable(style));
			}
			return null;
		}
	}
}
