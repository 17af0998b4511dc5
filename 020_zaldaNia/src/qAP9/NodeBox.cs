/*
 * Adapts a qAKz node to the AAEX base by forwarding each override to the node instead of holding
 * values of its own. The double accessors return either one of the node's own methods or one
 * penalty getter on node.xj7x, kjMC compares the node's Bj7v result, and cb returns node.xj7F.
 * Apart from the node reference and what the constructors pass to the base and to a, this class
 * stores nothing.
 */
namespace qAP9 {
	internal class NodeBox : AAEX {
		private readonly qAKz node;

		internal NodeBox(qAKz node, bool enabled) : base(enabled) {
			this.node = node;
			// The base is built first from enabled; a(true) is called only when enabled is true
			// and node.Bj7v() returns 0 at construction.
			if (enabled && node.Bj7v() == 0) {
				a(true);
			}
		}

		internal NodeBox(qAKz node, bool enabled, Lqf3 value) : this(node, enabled) {
			// Runs after the two-argument constructor, including its possible a(true), so this
			// a(value) call always comes last.
			a(value);
		}

		internal virtual qAKz GetNode() {
			return node;
		}

		public override bool kjMC() {
			// Depends only on whether Bj7v() matches Il6E.Wl6q at call time, not on the enabled
			// flag given to the constructor.
			return node.Bj7v() == Il6E.Wl6q;
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double bw() {
			return node.ljNy();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double bx() {
			return node.ajN4();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double by() {
			return node.KjNz();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double bz() {
			// From here through ca, each override returns one penalty getter from node.xj7x, so
			// edits to those settings show on the next call.
			return node.xj7x.GetBendsInNodeToEdgeDistancePenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b0() {
			return node.xj7x.GetMinimumLastSegmentLengthPenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b1() {
			return node.xj7x.GetMinimumFirstSegmentLengthPenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected override double b2() {
			return node.xj7x.GetEdgeCrossingPenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b3() {
			return node.xj7x.GetGroupNodeCrossingPenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b4() {
			return node.xj7x.GetMinimumGroupNodeToEdgeDistancePenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b5() {
			return node.xj7x.GetNodeLabelCrossingPenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b6() {
			return node.xj7x.GetMinimumNodeToEdgeDistancePenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b7() {
			return node.xj7x.GetEdgeLabelCrossingPenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b8() {
			return node.xj7x.GetBendPenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double b9() {
			return node.xj7x.GetGroupNodeCornerDistancePenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override double ca() {
			return node.xj7x.GetPortViolationPenalty();
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected internal override bool cb() {
			// Forwards node.xj7F() directly.
			return node.xj7F();
		}
	}
}
