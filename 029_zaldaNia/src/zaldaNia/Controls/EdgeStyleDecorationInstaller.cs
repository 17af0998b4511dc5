using JetBrains.Annotations;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Controls
{
	/// <summary>
	/// This class can be used for rendering a custom edge style decoration on top of edges in the graph.
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class EdgeStyleDecorationInstaller : ICanvasObjectInstaller, ISelectionIndicatorInstaller, IHighlightIndicatorInstaller, IFocusIndicatorInstaller
	{
		private StyleDecorationZoomPolicy zoomPolicy;
		private IEdgeStyle edgeStyle;

		/// <summary>
		/// Instantiates a new installer with default values.
		/// </summary>
		public EdgeStyleDecorationInstaller()
		{
			// By default the decoration is a polyline style that uses view coordinates, so its
			// size stays the same when zooming.
			EdgeStyle = new PolylineEdgeStyle();
		    ZoomPolicy = StyleDecorationZoomPolicy.ViewCoordinates;
		}

		/// <summary>
		/// Gets or sets a value that determines how this style decoration deals with zoom changes.
		/// </summary>
		public StyleDecorationZoomPolicy ZoomPolicy
	    {
			get { return zoomPolicy; }
			set { zoomPolicy = value; }
		}

		/// <summary>
		/// Gets or sets the style to be used for the decoration.
		/// </summary>
		[NotNull]
		public IEdgeStyle EdgeStyle
		{
			get { return edgeStyle; }
			set { edgeStyle = value; }
		}

		/// <summary>
		/// Adds a canvas object to <paramref name="group"/> that renders the decoration
		/// for <paramref name="item"/> if it is an edge.
		/// </summary>
		public ICanvasObject AddCanvasObject(ICanvasContext context, ICanvasObjectGroup group, object item)
		{
			var edge = item as IEdge;
		    if (edge != null)
			{
				// A new decorator is built for each edge, so property changes take effect only for
				// canvas objects added afterwards.
				var style = new IndicatorEdgeStyleDecorator(EdgeStyle) {ZoomPolicy = ZoomPolicy};
				// Anything that is not an edge is skipped and null is returned.
				return group.AddChild(item, new DecorationEdgePaintable(style, true));
			}
			return null;
		}
	}
}
