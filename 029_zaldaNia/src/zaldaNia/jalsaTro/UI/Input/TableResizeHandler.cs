/*
 * Wraps another resize gesture for a table node so that resizing the node also resizes the table's
 * outer leaf stripes. InitializeResize captures the first and last leaf column and row, their
 * starting sizes and how far each may shrink. HandleResize and ResizeFinished clamp the requested
 * bounds, grow the stripes and forward the clamped bounds to the wrapped gesture. CancelResize
 * restores the captured sizes. The per-gesture arrays use left, top, right, bottom order and are
 * cleared at the end. With a MarkerKey in the context, only the wrapped gesture acts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Model;
namespace zaldaNia.jalsaTro.UI.Input
{
	public class TableResizeHandler : zaldaNia.Canvas.Input.IResizeGesture
	{
        private readonly zaldaNia.Canvas.Input.IResizeGesture coreHandler;
        private readonly INode tableNode;
        private readonly ITable table;
        /// <summary>
        /// Outer stripes in left, top, right, bottom order: first leaf column, first leaf row, last
        /// leaf column, last leaf row. A slot is null when there is no such leaf, and one stripe
        /// may fill two slots.
        /// </summary>
        private IStripe[] stripes;
        /// <summary>
        /// Required sizes captured at start, written back by CancelResize.
        /// </summary>
        private double[] originalSizes;
        /// <summary>
        /// Per side, the most negative delta allowed: the larger of content size and effective
        /// minimum, minus the required size. Example: required 100, minimum 30, content 40 gives
        /// -60, so that side may move inward by at most 60.
        /// </summary>
        private double[] minimumDeltas;
        /// <summary>
        /// Bounds from the previous HandleResize, so ApplySizes applies only the change since that
        /// step rather than since the start.
        /// </summary>
        private zaldaNia.Canvas.Geometry.IRectangle lastBounds;
        public TableResizeHandler([Support.Annotations.NotNull] IResizeGesture coreHandler, [Support.Annotations.NotNull] INode tableNode, [Support.Annotations.NotNull] ITable table)
        {
            this.coreHandler = coreHandler;
            this.tableNode = tableNode;
            this.table = table;
        }
        public zaldaNia.Canvas.Geometry.IRectangle Bounds
        {
            get { return coreHandler.Bounds; }
        }
        public void InitializeResize(IInputModeContext inputModeContext)
        {
            if (coreHandler != null)
            {
                coreHandler.InitializeResize(inputModeContext);
            }
            // Stripe state is built only without a marker; the later methods skip stripe work
            // under the same check.
            bool markerPresent = inputModeContext.Get<MarkerKey>() != null;
            if (!markerPresent)
            {
                IEnumerable<IColumn> columns = table.RootColumn.GetLeafColumns();
                IEnumerable<IRow> rows = table.RootRow.GetLeafRows();
                stripes = new IStripe[] { columns.FirstOrDefault(), rows.FirstOrDefault(), columns.LastOrDefault(), rows.LastOrDefault()};
                double[] contentSizes = new double[4];
                for (int i = 0; i < contentSizes.Length; i++)
                {
                    // The absolute value is needed because the right and bottom cases of
                    // GetContentSize yield negative distances.
                    contentSizes[i] = Math.Abs(GetContentSize(inputModeContext, i));
                }
                originalSizes = new double[stripes.Length];
                for (int i = 0; i < stripes.Length; i++)
                {
                    IStripe stripe = stripes[i];
                    originalSizes[i] = stripe == null ? 0 : stripe.GetRequiredSize();
                }
                minimumDeltas = new double[stripes.Length];
                for (int i = 0; i < stripes.Length; i++)
                {
                    IStripe stripe = stripes[i];
                    // A null slot gets double.MaxValue, which ConstrainBounds never reads because
                    // it leaves null-slot deltas unclamped. A stripe without a setter gets 0,
                    // matching ConstrainBounds, which pins such sides at 0.
                    minimumDeltas[i] = stripe == null ? double.MaxValue : stripe.Get<IRectangleSetter>() == null ? 0 : Math.Max(contentSizes[i], stripe.GetEffectiveMinimumSize()) - stripe.GetRequiredSize();
                }
            }
        }
        /// <summary>
        /// Measures how large a stripe must stay to keep the nodes found by CollectContainedNodes.
        /// It goes from the union of their layouts' outer edge to the stripe's inner edge, plus the
        /// inset on that side. Example for index 0: column right edge 120, nodes starting at X 50
        /// and left inset 5 give 75. It returns 0 for a null stripe or when no node is found.
        /// </summary>
        private double GetContentSize(IInputModeContext context, int index)
        {
            IStripe stripe = stripes[index];
            if (stripe == null)
            {
                return 0;
            }
            InsetsD insets = stripe.Insets;
            RectD stripeBounds = stripe.GetBoundsRelativeTo(tableNode, context);
            HashSet<INode> nodes = new HashSet<INode>();
            CollectContainedNodes(stripe, nodes, context, index, tableNode);
            if (nodes.Count == 0)
            {
                return 0;
            }
            zaldaNia.Canvas.Geometry.Rectangle nodeBounds = new zaldaNia.Canvas.Geometry.Rectangle();
            foreach (INode node in nodes)
            {
                nodeBounds.SetToUnion(nodeBounds, node.Layout);
            }
            switch (index)
            {
                case 0:
                    return stripeBounds.BottomRight.X - nodeBounds.GetLocation().X + insets.Left;
                case 1:
                    return stripeBounds.BottomRight.Y - nodeBounds.GetLocation().Y + insets.Top;
                case 2:
                    return stripeBounds.TopLeft.X - nodeBounds.GetBottomRight().X - insets.Right;
                case 3:
                    return stripeBounds.TopLeft.Y - nodeBounds.GetBottomRight().Y - insets.Bottom;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Adds the table node's descendants in the grouping hierarchy whose left or top edge
        /// (indexes 0, 1) or right or bottom edge (2, 3) lies within the stripe's span on that
        /// axis. Only that one coordinate is tested, so the node's position on the other axis is
        /// ignored. The method does nothing without grouping support.
        /// </summary>
        private static void CollectContainedNodes(IStripe stripe, ICollection<INode> nodes, IInputModeContext context, int index, INode tableNode)
        {
            IGroupingSupport grouping = context.GetGroupedGraph();
            if (grouping == null)
            {
                return;
            }
            RectD bounds = stripe.GetBoundsRelativeTo(tableNode, context);
            zaldaNia.Canvas.Geometry.IRectangle boundsRectangle = bounds;
            foreach (INode node in grouping.Hierarchy.GetDescendants<INode>(tableNode))
            {
                bool contained;
                switch (index)
                {
                    case 0:
                        contained = bounds.X <= node.Layout.X && boundsRectangle.GetRight() >= node.Layout.X;
                        break;
                    case 1:
                        contained = bounds.Y <= node.Layout.Y && boundsRectangle.GetBottom() >= node.Layout.Y;
                        break;
                    case 2:
                        contained = bounds.X <= node.Layout.GetRight() && boundsRectangle.GetRight() >= node.Layout.GetRight();
                        break;
                    case 3:
                        contained = bounds.Y <= node.Layout.GetBottom() && boundsRectangle.GetBottom() >= node.Layout.GetBottom();
                        break;
                    default:
                        contained = false;
                        break;
                }
                if (contained)
                {
                    nodes.Add(node);
                }
            }
        }
        /// <summary>
        /// The stripes are resized first, then the wrapped gesture receives the clamped bounds. The
        /// result is true if either of them reports a change.
        /// </summary>
        public bool HandleResize(zaldaNia.Canvas.Input.IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.RectD originalBounds, zaldaNia.Canvas.Geometry.Structs.RectD newBounds)
        {
            bool markerPresent = inputModeContext.Get<MarkerKey>() != null;
            zaldaNia.Canvas.Geometry.Structs.RectD adjustedBounds;
            double[] deltas = ConstrainBounds(newBounds, originalBounds, markerPresent, out adjustedBounds);
            bool changed = false;
            if (!markerPresent)
            {
                changed = ApplySizes(deltas, adjustedBounds);
            }
            changed |= coreHandler.HandleResize(inputModeContext, originalBounds, adjustedBounds);
            lastBounds = adjustedBounds;
            return changed;
        }
        private bool ApplySizes(double[] deltas, zaldaNia.Canvas.Geometry.Structs.RectD newBounds)
        {
            bool changed = false;
            double[] currentSizes = new double[stripes.Length];
            for (int i = 0; i < stripes.Length; i++)
            {
                IStripe stripe = stripes[i];
                currentSizes[i] = stripe == null ? 0 : stripe.GetRequiredSize();
            }
            double[] effectiveDeltas;
            if (lastBounds != null)
            {
                effectiveDeltas = GetDeltas(newBounds, lastBounds.ToRectD());
            }
            else
            {
                lastBounds = newBounds;
                effectiveDeltas = deltas;
            }
            double[] newSizes = new double[currentSizes.Length];
            for (int i = 0; i < currentSizes.Length; i++)
            {
                newSizes[i] = currentSizes[i] + effectiveDeltas[i];
            }
            // When one column is both first and last, both horizontal deltas go to slot 0 and slot
            // 2 is skipped below, so the column is set once. Example: width 100, left +10 and
            // right +5 give 115.
            if (stripes[0] == stripes[2])
            {
                newSizes[0] += effectiveDeltas[2];
            }
            if (stripes[1] == stripes[3])
            {
                newSizes[1] += effectiveDeltas[3];
            }
            for (int i = 0; i < stripes.Length; i++)
            {
                double newSize = newSizes[i];
                if (newSize == currentSizes[i])
                {
                    continue;
                }
                if (stripes[0] == stripes[2] && i == 2)
                {
                    continue;
                }
                if (stripes[1] == stripes[3] && i == 3)
                {
                    continue;
                }
                changed = true;
                SetSize(newSize, stripes[i]);
            }
            return changed;
        }
        /// <summary>
        /// Clamps each side's delta from the original bounds. The delta is kept at or above
        /// minimumDeltas when the stripe has a setter, set to 0 when it has none, and left as is
        /// for a null slot. adjustedBounds is the original rectangle inflated by the clamped
        /// values. Example: left delta -80 with minimum -60 becomes -60. With a marker, this
        /// returns null and adjustedBounds equals newBounds.
        /// </summary>
        private double[] ConstrainBounds(zaldaNia.Canvas.Geometry.Structs.RectD newBounds, zaldaNia.Canvas.Geometry.Structs.RectD originalBounds, bool markerPresent, out zaldaNia.Canvas.Geometry.Structs.RectD adjustedBounds)
        {
            adjustedBounds = newBounds;
            double[] deltas = GetDeltas(newBounds, originalBounds);
            if (!markerPresent)
            {
                double[] constrained = new double[deltas.Length];
                for (int i = 0; i < deltas.Length; i++)
                {
                    double delta = deltas[i];
                    constrained[i] = stripes[i] == null ? delta : zaldaNia.Support.Extensions.LookupExtensions.Get<zaldaNia.Canvas.Geometry.IRectangleSetter>(stripes[i]) != null ? System.Math.Max(delta, minimumDeltas[i]) : 0;
                }
                adjustedBounds = originalBounds.InflateByInsets(new zaldaNia.Canvas.Geometry.Structs.InsetsD(constrained[0], constrained[1], constrained[2], constrained[3]));
                return constrained;
            }
            return null;
        }
        /// <summary>
        /// Rows take the size as their height and columns as their width, keeping their current
        /// position and other dimension. Null stripes, stripes without a setter and other stripe
        /// types stay unchanged.
        /// </summary>
        private void SetSize(double size, IStripe stripe)
        {
            if (stripe != null)
            {
                zaldaNia.Canvas.Geometry.IRectangleSetter setter = stripe.Get<IRectangleSetter>();
                if (setter != null)
                {
                    zaldaNia.Canvas.Geometry.Structs.RectD bounds = stripe.Layout.ToRectD();
                    if (stripe is TableRow)
                    {
                        setter.SetBounds(bounds.X, bounds.Y, bounds.Width, size);
                    }
                    else if (stripe is TableColumn)
                    {
                        setter.SetBounds(bounds.X, bounds.Y, size, bounds.Height);
                    }
                }
            }
        }
        /// <summary>
        /// Gives the growth on each side in left, top, right, bottom order, positive when the
        /// rectangle expands. Example: left X from 10 to 0 gives +10, and right from 200 to 190
        /// gives -10.
        /// </summary>
        private static double[] GetDeltas(zaldaNia.Canvas.Geometry.Structs.RectD newBounds, zaldaNia.Canvas.Geometry.Structs.RectD oldBounds)
        {
            return new double[] {
			-(newBounds.TopLeft.X - oldBounds.TopLeft.X),
			-(newBounds.TopLeft.Y - oldBounds.TopLeft.Y),
			newBounds.BottomRight.X - oldBounds.BottomRight.X,
			newBounds.BottomRight.Y - oldBounds.BottomRight.Y
		};
        }
        public void ResizeFinished(zaldaNia.Canvas.Input.IInputModeContext inputModeContext, zaldaNia.Canvas.Geometry.Structs.RectD originalBounds, zaldaNia.Canvas.Geometry.Structs.RectD newBounds)
        {
            bool markerPresent = inputModeContext.Get<MarkerKey>() != null;
            zaldaNia.Canvas.Geometry.Structs.RectD adjustedBounds;
            // Clamps again for the final bounds. ApplySizes then adds only the change since the
            // last HandleResize, before the per-gesture state is cleared.
            double[] deltas = ConstrainBounds(newBounds, originalBounds, markerPresent, out adjustedBounds);
            if (!markerPresent)
            {
                ApplySizes(deltas, adjustedBounds);
            }
            coreHandler.ResizeFinished(inputModeContext, originalBounds, adjustedBounds);
            stripes = null;
            originalSizes = null;
            lastBounds = null;
            minimumDeltas = null;
        }
        public void CancelResize(IInputModeContext inputModeContext, RectD originalBounds)
        {
            coreHandler.CancelResize(inputModeContext, originalBounds);
            bool markerPresent = inputModeContext.Get<TableResizeHandler.MarkerKey>() != null;
            // Restores each captured stripe to its original size, using the same row and column
            // rule as SetSize.
            if (!markerPresent & table != null)
            {
                zaldaNia.jalsaTro.UI.Model.IStripe stripe;
                zaldaNia.Canvas.Geometry.IRectangleSetter setter;
                RectD bounds;
				for (int i = 0; i < stripes.Length; i++)
				{
					stripe = stripes[i];
					if (stripe == null)
					{
						continue;
					}
					setter = stripe.Get<IRectangleSetter>();
					if (setter == null)
					{
						continue;
					}
					bounds = stripe.Layout.ToRectD();
					if (stripe is zaldaNia.jalsaTro.UI.Model.TableRow)
					{
						setter.SetBounds(bounds.X, bounds.Y, bounds.Width, originalSizes[i]);
					}
					else
						if (stripe is zaldaNia.jalsaTro.UI.Model.TableColumn)
					{
						setter.SetBounds(bounds.X, bounds.Y, originalSizes[i], bounds.Height);
					}
				}
            }
            // Cleared here, as in ResizeFinished, so the next gesture starts from a fresh
            // InitializeResize.
            stripes = null;
            originalSizes = null;
            lastBounds = null;
            minimumDeltas = null;
        }
        /// <summary>
        /// Singleton key. When the input mode context yields one, this handler only delegates to
        /// the wrapped gesture.
        /// </summary>
        internal sealed class MarkerKey
		{
            private static readonly MarkerKey instance = new MarkerKey();
            private MarkerKey()
            {
            }
            internal static MarkerKey Instance
            {
                get { return instance; }
            }
		}
	}
}
