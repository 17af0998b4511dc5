/*
 * Contributes a node's snap lines to a snapping pass. F04K takes the node's layout bounds and
 * hands them to five virtual builders in a fixed order, each adding lines through one of the args
 * collectors jV7f, EV78 or PV7a. The edge-aligned lines have extents that reach context.JxQq
 * beyond the node on each end. Their tags come from xV7r.pV7o, with true for vertical lines and
 * false for horizontal ones. The fixed-distance lines are built only when the context distances
 * allow.
 */
namespace zxGs {
	public class bxn7 : qxDu {
		/// <summary>
		/// Items that are not INode add nothing. For a node, the bounds are computed once and
		/// passed to every builder in this order: U09V, b093, C09e, m090, then J09g.
		/// </summary>
		public virtual void F04K([global::System.Diagnostics.CodeAnalysis.NotNull] Tx9x context, [global::System.Diagnostics.CodeAnalysis.NotNull] sV7j args, [global::System.Diagnostics.CodeAnalysis.NotNull] GxZi item) {
			zaldaNia.Graph.INode node = item as zaldaNia.Graph.INode;
			if (node != null) {
				// One RectD is shared by all five builders, so every line set uses the same
				// coordinates.
				zaldaNia.Geometry.RectD bounds = mxor.cxoI(node.Layout);
				U09V(context, args, node, bounds);
				b093(context, args, node, bounds);
				C09e(context, args, node, bounds);
				m090(context, args, node, bounds);
				J09g(context, args, node, bounds);
			}
		}
		/// <summary>
		/// Adds plain OrthogonalSnapLines through jV7f, all of type Center: one along each of the
		/// four sides, plus a horizontal and a vertical line through the center. Only the center
		/// pair carries 1.0 as its trailing value; the side lines carry 0.9.
		/// </summary>
		protected virtual void b093([global::System.Diagnostics.CodeAnalysis.NotNull] Tx9x context, [global::System.Diagnostics.CodeAnalysis.NotNull] sV7j args, [global::System.Diagnostics.CodeAnalysis.NotNull] zaldaNia.Graph.INode node, zaldaNia.Geometry.RectD bounds) {
			double x = bounds.X;
			double y = bounds.Y;
			double maxX = bounds.QxrF;
			double maxY = bounds.kxrY;
			double centerX = bounds.CenterX;
			double centerY = bounds.CenterY;
			double margin = context.JxQq;
			object verticalTag = xV7r.pV7o(node, true);
			object horizontalTag = xV7r.pV7o(node, false);
			// The horizontal lines span from x - margin to maxX + margin. For x = 10, maxX = 110
			// and margin = 5, that is 5 to 115.
			args.jV7f(new zaldaNia.Controls.Input.OrthogonalSnapLine(eVO7.Horizontal, fV7G.Center, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(centerX, y), x - margin, maxX + margin, horizontalTag, 0.9));
			args.jV7f(new zaldaNia.Controls.Input.OrthogonalSnapLine(eVO7.Horizontal, fV7G.Center, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(centerX, maxY), x - margin, maxX + margin, horizontalTag, 0.9));
			args.jV7f(new zaldaNia.Controls.Input.OrthogonalSnapLine(eVO7.Vertical, fV7G.Center, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(x, centerY), y - margin, maxY + margin, verticalTag, 0.9));
			args.jV7f(new zaldaNia.Controls.Input.OrthogonalSnapLine(eVO7.Vertical, fV7G.Center, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(maxX, centerY), y - margin, maxY + margin, verticalTag, 0.9));
			// These two center lines share the point (centerX, centerY) and differ only in
			// orientation.
			args.jV7f(new zaldaNia.Controls.Input.OrthogonalSnapLine(eVO7.Horizontal, fV7G.Center, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(centerX, centerY), x - margin, maxX + margin, horizontalTag, 1.0));
			args.jV7f(new zaldaNia.Controls.Input.OrthogonalSnapLine(eVO7.Vertical, fV7G.Center, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(centerX, centerY), y - margin, maxY + margin, verticalTag, 1.0));
		}
		/// <summary>
		/// Adds kSLJ lines tied to the node through EV78, in two groups. The first four run along
		/// the sides with bounded extents and value 0.9, each typed with the opposite side: the top
		/// edge gets Bottom and the right edge gets Left. The last four sit on the same sides with
		/// no extents and value 0.5, each typed with its own side.
		/// </summary>
		protected virtual void U09V([global::System.Diagnostics.CodeAnalysis.NotNull] Tx9x context, [global::System.Diagnostics.CodeAnalysis.NotNull] sV7j args, [global::System.Diagnostics.CodeAnalysis.NotNull] zaldaNia.Graph.INode node, zaldaNia.Geometry.RectD bounds) {
			double x = bounds.X;
			double y = bounds.Y;
			double maxX = bounds.QxrF;
			double maxY = bounds.kxrY;
			double centerX = bounds.CenterX;
			double centerY = bounds.CenterY;
			double margin = context.JxQq;
			object verticalTag = xV7r.pV7o(node, true);
			object horizontalTag = xV7r.pV7o(node, false);
			// The line at y (top edge) is typed Bottom, while the same position in the second
			// group below is typed Top.
			args.EV78(new kSLJ(node, eVO7.Horizontal, fV7G.Bottom, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(centerX, y), x - margin, maxX + margin, horizontalTag, 0.9));
			args.EV78(new kSLJ(node, eVO7.Horizontal, fV7G.Top, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(centerX, maxY), x - margin, maxX + margin, horizontalTag, 0.9));
			args.EV78(new kSLJ(node, eVO7.Vertical, fV7G.Right, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(x, centerY), y - margin, maxY + margin, verticalTag, 0.9));
			args.EV78(new kSLJ(node, eVO7.Vertical, fV7G.Left, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(maxX, centerY), y - margin, maxY + margin, verticalTag, 0.9));
			// This constructor overload takes no extent pair, unlike the four lines above.
			args.EV78(new kSLJ(node, eVO7.Horizontal, fV7G.Top, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(centerX, y), horizontalTag, 0.5));
			args.EV78(new kSLJ(node, eVO7.Horizontal, fV7G.Bottom, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(centerX, maxY), horizontalTag, 0.5));
			args.EV78(new kSLJ(node, eVO7.Vertical, fV7G.Left, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(x, centerY), verticalTag, 0.5));
			args.EV78(new kSLJ(node, eVO7.Vertical, fV7G.Right, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, new zaldaNia.Geometry.PointD(maxX, centerY), verticalTag, 0.5));
		}
		/// <summary>
		/// Builds both center lines through u09S, so overrides of u09S change them too. Each line
		/// object is then passed to both EV78 and PV7a, so the same instance sits in two
		/// collectors.
		/// </summary>
		protected virtual void J09g([global::System.Diagnostics.CodeAnalysis.NotNull] Tx9x context, [global::System.Diagnostics.CodeAnalysis.NotNull] sV7j args, [global::System.Diagnostics.CodeAnalysis.NotNull] zaldaNia.Graph.INode node, zaldaNia.Geometry.RectD bounds) {
			zaldaNia.Controls.Input.OrthogonalSnapLine horizontalLine = u09S(context, node, eVO7.Horizontal, bounds.Center);
			zaldaNia.Controls.Input.OrthogonalSnapLine verticalLine = u09S(context, node, eVO7.Vertical, bounds.Center);
			args.EV78(horizontalLine);
			args.EV78(verticalLine);
			args.PV7a(horizontalLine);
			args.PV7a(verticalLine);
		}
		/// <summary>
		/// Builds a node-bound Center line of value 1.0 at the given location with no extents. The
		/// tag kind follows the orientation: Vertical passes true to xV7r.pV7o and Horizontal
		/// passes false.
		/// </summary>
		[return: global::System.Diagnostics.CodeAnalysis.NotNull]
		protected virtual zaldaNia.Controls.Input.OrthogonalSnapLine u09S([global::System.Diagnostics.CodeAnalysis.NotNull] Tx9x context, [global::System.Diagnostics.CodeAnalysis.NotNull] zaldaNia.Graph.INode node, eVO7 orientation, zaldaNia.Geometry.PointD location) {
			object tag = xV7r.pV7o(node, orientation == eVO7.Vertical);
			return new kSLJ(node, orientation, fV7G.Center, zaldaNia.Controls.Input.SnapLine.SnapLineVariableLineKey, location, tag, 1.0);
		}
		/// <summary>
		/// Adds four lines at the fixed distance context.nxQV outside each side, all through PV7a
		/// with value 0.95 and each typed with the opposite side.
		/// </summary>
		protected virtual void m090([global::System.Diagnostics.CodeAnalysis.NotNull] Tx9x context, [global::System.Diagnostics.CodeAnalysis.NotNull] sV7j args, [global::System.Diagnostics.CodeAnalysis.NotNull] zaldaNia.Graph.INode node, zaldaNia.Geometry.RectD bounds) {
			double distance = context.nxQV;
			// A distance of 0 still passes, which places the lines exactly on the sides. Only
			// negative values suppress them.
			if (distance >= 0.0) {
				double x = bounds.X;
				double y = bounds.Y;
				double maxX = bounds.QxrF;
				double maxY = bounds.kxrY;
				double centerX = bounds.CenterX;
				double centerY = bounds.CenterY;
				double margin = context.JxQq;
				object verticalTag = xV7r.pV7o(node, true);
				object horizontalTag = xV7r.pV7o(node, false);
				// The offset moves the lines outward. For y = 20, maxY = 70, x = 10, maxX = 110
				// and distance = 5, the horizontal lines sit at y 15 and 75 and the vertical lines
				// at x 5 and 115.
				args.PV7a(new kSLJ(node, eVO7.Horizontal, fV7G.Bottom, zaldaNia.Controls.Input.SnapLine.SnapLineFixedDistanceKey, new zaldaNia.Geometry.PointD(centerX, y - distance), x - margin, maxX + margin, horizontalTag, 0.95));
				args.PV7a(new kSLJ(node, eVO7.Horizontal, fV7G.Top, zaldaNia.Controls.Input.SnapLine.SnapLineFixedDistanceKey, new zaldaNia.Geometry.PointD(centerX, maxY + distance), x - margin, maxX + margin, horizontalTag, 0.95));
				args.PV7a(new kSLJ(node, eVO7.Vertical, fV7G.Right, zaldaNia.Controls.Input.SnapLine.SnapLineFixedDistanceKey, new zaldaNia.Geometry.PointD(x - distance, centerY), y - margin, maxY + margin, verticalTag, 0.95));
				args.PV7a(new kSLJ(node, eVO7.Vertical, fV7G.Left, zaldaNia.Controls.Input.SnapLine.SnapLineFixedDistanceKey, new zaldaNia.Geometry.PointD(maxX + distance, centerY), y - margin, maxY + margin, verticalTag, 0.95));
			}
		}
		/// <summary>
		/// Like m090, but it reads context.hxQw, adds through EV78, and needs a strictly positive
		/// distance.
		/// </summary>
		protected virtual void C09e([global::System.Diagnostics.CodeAnalysis.NotNull] Tx9x context, [global::System.Diagnostics.CodeAnalysis.NotNull] sV7j args, [global::System.Diagnostics.CodeAnalysis.NotNull] zaldaNia.Graph.INode node, zaldaNia.Geometry.RectD bounds) {
			double x = bounds.X;
			double y = bounds.Y;
			double maxX = bounds.QxrF;
			double maxY = bounds.kxrY;
			double centerX = bounds.CenterX;
			double centerY = bounds.CenterY;
			double margin = context.JxQq;
			object verticalTag = xV7r.pV7o(node, true);
			object horizontalTag = xV7r.pV7o(node, false);
			double distance = context.hxQw;
			// Here a zero distance adds nothing, unlike the >= 0 test in m090.
			if (distance > 0.0) {
				args.EV78(new kSLJ(node, eVO7.Horizontal, fV7G.Bottom, zaldaNia.Controls.Input.SnapLine.SnapLineFixedDistanceKey, new zaldaNia.Geometry.PointD(centerX, y - distance), x - margin, maxX + margin, horizontalTag, 0.95));
				args.EV78(new kSLJ(node, eVO7.Horizontal, fV7G.Top, zaldaNia.Controls.Input.SnapLine.SnapLineFixedDistanceKey, new zaldaNia.Geometry.PointD(centerX, maxY + distance), x - margin, maxX + margin, horizontalTag, 0.95));
				args.EV78(new kSLJ(node, eVO7.Vertical, fV7G.Right, zaldaNia.Controls.Input.SnapLine.SnapLineFixedDistanceKey, new zaldaNia.Geometry.PointD(x - distance, centerY), y - margin, maxY + margin, verticalTag, 0.95));
				args.EV78(new kSLJ(node, eVO7.Vertical, fV7G.Left, zaldaNia.Controls.Input.SnapLine.SnapLineFixedDistanceKey, new zaldaNia.Geometry.PointD(maxX + distance, centerY), y - margin, maxY + margin, verticalTag, 0.95));
			}
		}
		public bxn7() : base() { }
		/// <summary>
		/// A single shared instance for callers that need no subclass.
		/// </summary>
		internal static readonly bxn7 pxnU = new bxn7();
	}
}
