/*
 * Wraps another resize handler for a table node so that dragging the node's bounds resizes its
 * outer columns and rows. L041 records the first and last column and row, their starting sizes,
 * and how far each may shrink. The move (l04k) and finish (M04T) calls clip the requested bounds
 * to those limits, write the new stripe sizes and forward the clipped bounds to the wrapped
 * handler. Cancel (N04A) restores the recorded sizes. Finish and cancel both clear the per-gesture
 * state, so L041 must run before every gesture. When the context lookup yields an ASeq instance,
 * all table handling is skipped and the calls only pass through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace zxGs {
	public class uxnI : yxs2 {
		[global::System.Diagnostics.CodeAnalysis.NotNull]
		private readonly yxs2 coreHandler;
		[global::System.Diagnostics.CodeAnalysis.NotNull]
		private readonly zaldaNia.Graph.INode tableNode;
		[global::System.Diagnostics.CodeAnalysis.NotNull]
		private readonly WxkL table;
		/// <summary>
		/// The sides are indexed left, top, right, bottom: first column, first row, last column,
		/// last row. These arrays are null outside a gesture.
		/// </summary>
		private MxHz[] stripes;
		private double[] initialSizes;
		private double[] minimumDeltas;
		/// <summary>
		/// The bounds from the previous move, so that later moves apply only the change since then.
		/// </summary>
		private GxoV lastBounds;
		[global::System.Diagnostics.CodeAnalysis.NotNull]
		public yxs2 Exnk {
			get {
				return coreHandler;
			}
		}
		[global::System.Diagnostics.CodeAnalysis.NotNull]
		public zaldaNia.Graph.INode PxnT {
			get {
				return tableNode;
			}
		}
		[global::System.Diagnostics.CodeAnalysis.NotNull]
		public WxkL Table {
			get {
				return table;
			}
		}
		public uxnI([global::System.Diagnostics.CodeAnalysis.NotNull] yxs2 coreHandler, [global::System.Diagnostics.CodeAnalysis.NotNull] zaldaNia.Graph.INode tableNode, [global::System.Diagnostics.CodeAnalysis.NotNull] WxkL table) {
			this.coreHandler = coreHandler;
			this.tableNode = tableNode;
			this.table = table;
		}
		public GxoV QSDl {
			get {
				return coreHandler.QSDl;
			}
		}
		public void L041(ex9E context) {
			if (coreHandler != null) {
				coreHandler.L041(context);
			}
			// Every per-side array is built inside this block, so with ASeq present they stay
			// null.
			if (PxaH.TxaJ<uxnI.ASeq>(context) == null) {
				IEnumerable<kxHu> columns = nx1A.YxkV(table.m058);
				IEnumerable<uxTH> rows = nx1A.jxkc(table.U05K);
				// For a table with one column, index 0 and index 2 hold the same stripe object;
				// ApplyStripeSizes relies on this.
				stripes = new MxHz[] { Enumerable.FirstOrDefault<kxHu>(columns), Enumerable.FirstOrDefault<uxTH>(rows), Enumerable.LastOrDefault<kxHu>(columns), Enumerable.LastOrDefault<uxTH>(rows) };
				double[] contentExtents = new double[4];
				// Content extents are computed only when BSo8 holds for the table node; otherwise
				// all four stay 0.
				if (Xx6i.hx62(context).BSo8(tableNode)) {
					for (int side = 0; side < contentExtents.Length; side++) {
						contentExtents[side] = Math.Abs(CalculateContentOverlap(context, side));
					}
				}
				initialSizes = new double[stripes.Length];
				for (int index = 0; index < stripes.Length; index++) {
					MxHz stripe = stripes[index];
					initialSizes[index] = stripe == null ? 0.0 : nx1A.PxkB(stripe);
				}
				minimumDeltas = new double[stripes.Length];
				for (int index = 0; index < stripes.Length; index++) {
					MxHz stripe = stripes[index];
					// A minimum delta is the most negative growth allowed on a side. For a column
					// of size 100 with gx1n 80 and content extent 0, it is 80 - 100 = -20. A side
					// with no stripe gets MaxValue, and a stripe without a Gxh4 gets 0.
					minimumDeltas[index] = stripe == null ? double.MaxValue : PxaH.TxaJ<Gxh4>(stripe) == null ? 0.0 : Math.Max(contentExtents[index], nx1A.gx1n(stripe)) - nx1A.PxkB(stripe);
				}
			}
		}
		/// <summary>
		/// For one side, unions the layouts of the nodes found in that stripe and measures from the
		/// stripe edge to a corner of that union, adjusted by the stripe insets. It returns 0 when
		/// the stripe is null or holds no nodes.
		/// </summary>
		private double CalculateContentOverlap(ex9E context, int side) {
			MxHz stripe = stripes[side];
			if (stripe != null) {
				zaldaNia.Geometry.InsetsD insets = stripe.Insets;
				zaldaNia.Geometry.RectD stripeBounds = nx1A.sxk0(stripe, tableNode, context);
				HashSet<zaldaNia.Graph.INode> contentNodes = new HashSet<zaldaNia.Graph.INode>();
				CollectContentNodes(stripe, contentNodes, context, side, tableNode);
				if (contentNodes.Count != 0) {
					SxoS contentBounds = new SxoS();
					foreach (zaldaNia.Graph.INode node in contentNodes) {
						mxor.nxoN(contentBounds, contentBounds, node.Layout);
					}
					// Sides 0 and 1 measure from the stripe's bottom-right and add the left or top
					// inset. Sides 2 and 3 measure from its top-left and subtract the right or
					// bottom inset. L041 uses only the absolute value.
					switch (side) {
						case 0:
							return stripeBounds.BottomRight.X - mxor.Rxoi(contentBounds).X + insets.Left;
						case 1:
							return stripeBounds.BottomRight.Y - mxor.Rxoi(contentBounds).Y + insets.Top;
						case 2:
							return stripeBounds.TopLeft.X - mxor.bxoA(contentBounds).X - insets.Right;
						case 3:
							return stripeBounds.TopLeft.Y - mxor.bxoA(contentBounds).Y - insets.Bottom;
					}
				}
			}
			return 0.0;
		}
		/// <summary>
		/// Adds each candidate from uxzr(tableNode) whose relevant coordinate falls within the
		/// stripe's span. Sides 0 and 1 test the candidate's X or Y. Sides 2 and 3 test its hxo2 or
		/// Exo1 value. The result is a HashSet in the caller, so a node is kept once.
		/// </summary>
		private static void CollectContentNodes(MxHz stripe, ICollection<zaldaNia.Graph.INode> result, ex9E context, int side, zaldaNia.Graph.INode tableNode) {
			ox6I graph = Xx6i.hx62(context);
			zaldaNia.Geometry.RectD stripeBounds = nx1A.sxk0(stripe, tableNode, context);
			foreach (zaldaNia.Graph.INode candidate in zxzq.yxzO(graph).uxzr(tableNode)) {
				bool contains = false;
				switch (side) {
					case 0:
						// Both bounds are inclusive, so a node lying exactly on the stripe edge
						// counts.
						if (stripeBounds.X <= candidate.Layout.X) {
							contains = mxor.hxo2((GxoV)stripeBounds) >= candidate.Layout.X;
						}
						break;
					case 1:
						if (stripeBounds.Y <= candidate.Layout.Y) {
							contains = mxor.Exo1((GxoV)stripeBounds) >= candidate.Layout.Y;
						}
						break;
					case 2:
						if (stripeBounds.X <= mxor.hxo2(candidate.Layout)) {
							contains = mxor.hxo2((GxoV)stripeBounds) >= mxor.hxo2(candidate.Layout);
						}
						break;
					case 3:
						if (stripeBounds.Y <= mxor.Exo1(candidate.Layout)) {
							contains = mxor.Exo1((GxoV)stripeBounds) >= mxor.Exo1(candidate.Layout);
						}
						break;
				}
				if (contains) {
					result.Add(candidate);
				}
			}
		}
		public void l04k(ex9E context, zaldaNia.Geometry.RectD originalBounds, zaldaNia.Geometry.RectD newBounds) {
			bool skipTable = PxaH.TxaJ<uxnI.ASeq>(context) != null;
			zaldaNia.Geometry.RectD constrainedBounds;
			// With ASeq present the deltas are null and the bounds pass through unchanged.
			double[] deltas = ConstrainBounds(newBounds, originalBounds, skipTable, out constrainedBounds);
			if (!skipTable) {
				ApplyStripeSizes(deltas, constrainedBounds);
			}
			coreHandler.l04k(context, originalBounds, constrainedBounds);
			// This is recorded even when the table is skipped.
			lastBounds = (GxoV)constrainedBounds;
		}
		/// <summary>
		/// Adds each side's delta to the stripe's current size and writes only the sizes that
		/// changed.
		/// </summary>
		private void ApplyStripeSizes(double[] deltas, zaldaNia.Geometry.RectD bounds) {
			double[] currentSizes = new double[stripes.Length];
			for (int index = 0; index < stripes.Length; index++) {
				MxHz stripe = stripes[index];
				currentSizes[index] = stripe == null ? 0.0 : nx1A.PxkB(stripe);
			}
			double[] effectiveDeltas;
			double[] newSizes;
			// On the first move the stripes still have their initial sizes, so the deltas from the
			// original bounds are used. Later moves use only the change since lastBounds, because
			// the earlier change is already in the sizes.
			if (lastBounds != null) {
				effectiveDeltas = GetDeltas(bounds, mxor.cxoI(lastBounds));
			} else {
				lastBounds = (GxoV)bounds;
				effectiveDeltas = deltas;
			}
			newSizes = new double[currentSizes.Length];
			for (int index = 0; index < currentSizes.Length; index++) {
				double size = currentSizes[index];
				newSizes[index] = size + effectiveDeltas[index];
			}
			// A single column takes both the left and right growth. For width 100 with a left
			// delta of 10 and a right delta of 5, the result is 115, and index 2 is then skipped
			// so it cannot overwrite this.
			if ((object)stripes[0] == (object)stripes[2]) {
				newSizes[0] += effectiveDeltas[2];
			}
			if ((object)stripes[1] == (object)stripes[3]) {
				newSizes[1] += effectiveDeltas[3];
			}
			for (int index = 0; index < stripes.Length; index++) {
				double size = newSizes[index];
				if (size != currentSizes[index]
					&& !(index == 2 && (object)stripes[0] == (object)stripes[2])
					&& !(index == 3 && (object)stripes[1] == (object)stripes[3])) {
					SetStripeSize(size, stripes[index]);
				}
			}
		}
		/// <summary>
		/// Turns the bounds change into per-side growth and clips each side. A side with no stripe
		/// keeps its delta, a side with a Gxh4 cannot go below its minimum, and a side with neither
		/// is frozen at 0. The bounds are then rebuilt from the original bounds using the clipped
		/// values.
		/// </summary>
		private double[] ConstrainBounds(zaldaNia.Geometry.RectD newBounds, zaldaNia.Geometry.RectD originalBounds, bool skipTable, out zaldaNia.Geometry.RectD constrainedBounds) {
			constrainedBounds = newBounds;
			double[] deltas = GetDeltas(newBounds, originalBounds);
			if (!skipTable) {
				double[] constrainedDeltas = new double[deltas.Length];
				for (int index = 0; index < deltas.Length; index++) {
					double delta = deltas[index];
					// For example, a delta of -30 with a minimum of -20 becomes -20, so that edge
					// moves only 20 inward.
					constrainedDeltas[index] = stripes[index] == null ? delta : PxaH.TxaJ<Gxh4>(stripes[index]) != null ? Math.Max(delta, minimumDeltas[index]) : 0.0;
				}
				constrainedBounds = originalBounds.HxrN(new zaldaNia.Geometry.InsetsD(constrainedDeltas[0], constrainedDeltas[1], constrainedDeltas[2], constrainedDeltas[3]));
				return constrainedDeltas;
			}
			return null;
		}
		private void SetStripeSize(double size, MxHz stripe) {
			if (stripe != null) {
				Gxh4 tableStripe = PxaH.TxaJ<Gxh4>(stripe);
				if (tableStripe != null) {
					if (stripe is uxTH) {
						tableStripe.Height = size;
					} else if (stripe is kxHu) {
						tableStripe.Width = size;
					}
				}
			}
		}
		/// <summary>
		/// A positive value means growth on that side. Moving the left edge from 0 to -10 gives +10
		/// at index 0.
		/// </summary>
		private static double[] GetDeltas(zaldaNia.Geometry.RectD newBounds, zaldaNia.Geometry.RectD oldBounds) {
			return new double[] {
				-(newBounds.TopLeft.X - oldBounds.TopLeft.X),
				-(newBounds.TopLeft.Y - oldBounds.TopLeft.Y),
				newBounds.BottomRight.X - oldBounds.BottomRight.X,
				newBounds.BottomRight.Y - oldBounds.BottomRight.Y
			};
		}
		public void N04A(ex9E context, zaldaNia.Geometry.RectD originalBounds) {
			coreHandler.N04A(context, originalBounds);
			// The sizes recorded in L041 are restored only when the table was handled, that is
			// when no ASeq was found.
			if (!(PxaH.TxaJ<uxnI.ASeq>(context) != null) & table != null) {
				for (int index = 0; index < stripes.Length; index++) {
					MxHz stripe = stripes[index];
					if (stripe != null) {
						Gxh4 tableStripe = PxaH.TxaJ<Gxh4>(stripe);
						if (tableStripe != null) {
							if (stripe is uxTH) {
								tableStripe.Height = initialSizes[index];
								continue;
							}
							if (stripe is kxHu) {
								tableStripe.Width = initialSizes[index];
								continue;
							}
						}
					}
				}
			}
			// Clearing this state forces L041 to run again before the next gesture.
			stripes = null;
			initialSizes = null;
			lastBounds = null;
			minimumDeltas = null;
		}
		/// <summary>
		/// Finishes the gesture with the same clipping and sizing as a move, then clears the
		/// per-gesture state.
		/// </summary>
		public void M04T(ex9E context, zaldaNia.Geometry.RectD originalBounds, zaldaNia.Geometry.RectD newBounds) {
			bool skipTable = PxaH.TxaJ<uxnI.ASeq>(context) != null;
			zaldaNia.Geometry.RectD constrainedBounds;
			double[] deltas = ConstrainBounds(newBounds, originalBounds, skipTable, out constrainedBounds);
			if (!skipTable) {
				ApplyStripeSizes(deltas, constrainedBounds);
			}
			coreHandler.M04T(context, originalBounds, constrainedBounds);
			stripes = null;
			initialSizes = null;
			lastBounds = null;
			minimumDeltas = null;
		}
		/// <summary>
		/// A marker: a context whose lookup returns the single instance turns off all stripe
		/// handling in this class.
		/// </summary>
		internal sealed class ASeq {
			private ASeq() : base() { }
			internal static uxnI.ASeq Instance {
				get {
					return instance;
				}
			}
			private static readonly uxnI.ASeq instance = new uxnI.ASeq();
		}
	}
}
