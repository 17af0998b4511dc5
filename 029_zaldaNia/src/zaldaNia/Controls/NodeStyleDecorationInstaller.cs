using JetBrains.Annotations;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;

namespace zaldaNia.Controls
{
	/// <summary>
	/// This class can be used for rendering a custom node style decoration on top of nodes in the graph.
	/// </summary>
	[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
	public class NodeStyleDecorationInstaller : ICanvasObjectInstaller, ISelectionIndicatorInstaller, IHighlightIndicatorInstaller, IFocusIndicatorInstaller
	{
		private StyleDecorationZoomPolicy zoomPolicy;
		private InsetsD padding;
		private INodeStyle nodeStyle;

		/// <summary>
		/// Instantiates a new installer with default values.
		/// </summary>
		public NodeStyleDecorationInstaller()
		{
			// The defaults are a shape style, padding of 5 on every side and view coordinates, so
			// the outline keeps its size while zooming.
			NodeStyle = new ShapeNodeStyle();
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
		/// Gets or sets an optional padding space added around the node's layout.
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
		public INodeStyle NodeStyle
		{
            get { return nodeStyle; }
            set { nodeStyle = value; }
        }

		public ICanvasObject AddCanvasObject(ICanvasContext context, ICanvasObjectGroup group, object item)
		{
			var node = item as INode;
			if (node != null)
			{
				// A new decorator holding the current settings is made for each node; later
				// changes to the properties leave existing decorations as they are.
				var style = new IndicatorNodeStyleDecorator(NodeStyle) {ZoomPolicy = ZoomPolicy, Padding = Padding};
				// Anything that is not a node is skipped and null is returned.
				return group.AddChild(item, new DecorationNodePaintable(style));
			}
			return null;
		}
	}
}
