/*
 * Models label placement around and inside a node as a bitmask of allowed positions, each one a
 * single-bit flag from CqS4. HjEM turns one flag into label bounds from the node layout, the label
 * size and the distance vjaQ. ejEi calls it for every allowed flag to build the candidate list.
 * GjEb builds candidates for given bounds and passes them to dAuc.a to obtain the matching
 * parameter. WjDV and RjDA read the same mask to validate a parameter or supply a default.
 */
using qAP9;
namespace qAP9 {
	public class JqSS : uq4l {
		/// <summary>
		/// Determines the distance of the label from the node.
		/// </summary>
		private double labelDistance;
		/// <summary>
		/// Determines where the label should be placed.
		/// </summary>
		private readonly int allowedPositions;
		/// <summary>
		/// Defaults to the WqQ6.rqMs mask and a distance of 4.
		/// </summary>
		public JqSS() : this(WqQ6.rqMs,  4d) {
		}
		public JqSS(WqQ6 positions,  double distance = 4d) {
			labelDistance = distance;
			// Kept as an int so each position can be tested with a bitwise AND against a single
			// flag.
			allowedPositions = (int)positions;
		}
		public virtual WqQ6 GjaL() {
			return (WqQ6)allowedPositions;
		}
		public virtual double vjaQ {
			get {
				return labelDistance;
			}
			set {
				labelDistance = value;
			}
		}
		[NotNull]
		public virtual object RjDA {
			get {
				// Prefers 256 when allowed, then 4, then 1, then 8; if none of these bits is set
				// the result is still 256, even though 256 is then not in the mask.
				return (allowedPositions & 256) != 0 ? centerParameter : ((allowedPositions & 4) != 0 ? northEastParameter : ((allowedPositions & 1) != 0 ? northParameter : ((allowedPositions & 8) != 0 ? eastParameter : centerParameter)));
			}
		}
		public virtual bool WjDV([CanBeNull] object parameter) {
			// Only a boxed int counts; any other object, including null, yields false. A flag is
			// valid when its bit is set, e.g. mask 5 accepts 1 and 4 but not 8.
			if (parameter is int?) {
				int flag = gqw7.b((System.IConvertible)((int?)parameter));
				return (allowedPositions & flag) != 0;
			}
			return false;
		}
		public virtual nhmK HjEM(Bhm5 labelSize, eAYX nodeLayout,  object parameter) {
			return HjEM(labelSize, nodeLayout, (WqQ6)gqw7.b((System.IConvertible)((int?)parameter)));
		}
		public virtual qqOh ejEi(gAYd label, eAYX nodeLayout) {
			qqOh candidates = new qqOh();
			Bhm5 labelSize = label.Oje4;
			for (int i = 0; i < CqS4.Length; i++) {
				int flag = gqw7.b((System.IConvertible)CqS4[i]);
				if ((allowedPositions & flag) == 0) {
					continue;
				}
				// Flags 256 through 65536 place the label inside the node box, so the candidate is
				// marked interior; flags 1 to 128 lie outside it.
				bool interior = flag == 256 || flag == 512 || flag == 1024 || flag == 2048 || flag == 4096 || flag == 8192 || flag == 16384 || flag == 32768 || flag == 65536;
				nhmK bounds = HjEM(labelSize, nodeLayout, (WqQ6)flag);
				candidates.Add(new Rlq1(bounds, CqS4[i], label, interior));
			}
			return candidates;
		}
		[NotNull]
		protected virtual nhmK HjEM([NotNull] Bhm5 labelSize, [NotNull] eAYX nodeLayout, WqQ6 position) {
			// A position not handled by any case leaves x and y as NaN.
			double x = double.NaN;
			double y = double.NaN;
			switch ((int)position) {
			case 1: {
				// Example: node X 0, Y 0, Aj2A 30, label 10 by 6, distance 4 gives x = (30 - 10) /
				// 2 = 10 and y = -6 - 4 = -10.
				x = nodeLayout.X + (nodeLayout.Aj2A - labelSize.Width) / 2d;
				y = nodeLayout.Y - labelSize.Height - vjaQ;
				break;
			}
			case 2: {
				x = nodeLayout.X - labelSize.Width - vjaQ;
				y = nodeLayout.Y - labelSize.Height;
				break;
			}
			case 4: {
				x = nodeLayout.X + nodeLayout.Aj2A + vjaQ;
				y = nodeLayout.Y - labelSize.Height;
				break;
			}
			case 8: {
				x = nodeLayout.X + nodeLayout.Aj2A + vjaQ;
				y = nodeLayout.Y + (nodeLayout.Vj2V - labelSize.Height) / 2d;
				break;
			}
			case 16: {
				x = nodeLayout.X - labelSize.Width - vjaQ;
				y = nodeLayout.Y + (nodeLayout.Vj2V - labelSize.Height) / 2d;
				break;
			}
			case 32: {
				x = nodeLayout.X + (nodeLayout.Aj2A - labelSize.Width) / 2d;
				y = nodeLayout.Y + nodeLayout.Vj2V + vjaQ;
				break;
			}
			case 32768: {
				x = nodeLayout.X + vjaQ;
				y = nodeLayout.Y + (nodeLayout.Vj2V - labelSize.Height) - vjaQ;
				break;
			}
			case 65536: {
				x = nodeLayout.X + (nodeLayout.Aj2A - labelSize.Width) - vjaQ;
				y = nodeLayout.Y + (nodeLayout.Vj2V - labelSize.Height) - vjaQ;
				break;
			}
			case 64: {
				x = nodeLayout.X - labelSize.Width - vjaQ;
				y = nodeLayout.Y + nodeLayout.Vj2V;
				break;
			}
			case 128: {
				x = nodeLayout.X + nodeLayout.Aj2A + vjaQ;
				y = nodeLayout.Y + nodeLayout.Vj2V;
				break;
			}
			case 256: {
				x = nodeLayout.X + (nodeLayout.Aj2A - labelSize.Width) / 2d;
				y = nodeLayout.Y + (nodeLayout.Vj2V - labelSize.Height) / 2d;
				break;
			}
			case 512: {
				x = nodeLayout.X + (nodeLayout.Aj2A - labelSize.Width) / 2d;
				y = nodeLayout.Y + (nodeLayout.Vj2V - labelSize.Height) - vjaQ;
				break;
			}
			case 1024: {
				x = nodeLayout.X + (nodeLayout.Aj2A - labelSize.Width) / 2d;
				y = nodeLayout.Y + vjaQ;
				break;
			}
			case 2048: {
				x = nodeLayout.X + vjaQ;
				y = nodeLayout.Y + (nodeLayout.Vj2V - labelSize.Height) / 2d;
				break;
			}
			case 4096: {
				x = nodeLayout.X + (nodeLayout.Aj2A - labelSize.Width) - vjaQ;
				y = nodeLayout.Y + (nodeLayout.Vj2V - labelSize.Height) / 2d;
				break;
			}
			case 8192: {
				x = nodeLayout.X + vjaQ;
				y = nodeLayout.Y + vjaQ;
				break;
			}
			case 16384: {
				x = nodeLayout.X + (nodeLayout.Aj2A - labelSize.Width) - vjaQ;
				y = nodeLayout.Y + vjaQ;
				break;
			}
			}
			// The stored point is (x, y + height), so the example above yields (10, -4), not (x,
			// y).
			return new nhmK(new fhpl(x, y + labelSize.Height), labelSize);
		}
		public virtual object GjEb(nhmK labelBounds, eAYX nodeLayout) {
			if (VlAI.a(labelBounds)) {
				throw new System.ArgumentException("Invalid label bounds: " + labelBounds);
			}
			IAYk label = new IAYk();
			label.aje6(labelBounds);
			// A temporary label carrying the given bounds supplies the size, so the candidates are
			// computed for a label of exactly that size.
			qqOh candidates = ejEi(label, nodeLayout);
			if (candidates.kqOp()) {
				return RjDA;
			}
			fhpl location = labelBounds.NYl1;
			// dAuc.a chooses among the candidates using the NYl1 point of the bounds, and the
			// chosen candidate's user data is returned as the parameter.
			return dAuc.a(candidates, location).djeQ;
		}
		/// <summary>
		/// All 17 flags in ascending order; ejEi walks them in this order, so candidates come out
		/// in the same order.
		/// </summary>
		internal static readonly int?[] CqS4 = new int?[] {1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 2048, 4096, 8192, 16384, 32768, 65536};
		private static readonly object centerParameter = 256;
		private static readonly object northEastParameter = 4;
		private static readonly object northParameter = 1;
		private static readonly object eastParameter = 8;
	}
}
