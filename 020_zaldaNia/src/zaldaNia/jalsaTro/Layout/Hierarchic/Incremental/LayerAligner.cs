using zaldaNia.jalsaTro.Algorithms;
using zaldaNia.jalsaTro.Layout;
using zaldaNia.jalsaTro.Layout.Hierarchic.Incremental;

namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	/// <summary>
	/// Implementation of the <see cref="ILayerSequenceAdjuster"/> interface that
	/// offers different strategies for copying the nodes of source layers
	/// into target layers.
	/// </summary>
	public class LayerAligner : ILayerSequenceAdjuster
	{

		/// <summary>
		/// Policy that places the source layers below all target layers.
		/// </summary>
		internal const sbyte PolicyNone = 0;

		/// <summary>
		/// Policy that places the source layers in new layers above all target layers.
		/// </summary>
		internal const sbyte PolicyAbove = 1;

		/// <summary>
		/// Mode that puts the copied nodes in front of the nodes of the target layer.
		/// </summary>
		internal const sbyte PolicyPrepend = 3;


		/// <summary>
		/// Mode that puts the copied nodes behind the nodes of the target layer.
		/// </summary>
		internal const sbyte PolicyAppend = 2;

		/// <summary>
		/// Policy that aligns layers starting top-down.
		/// </summary>
		internal const sbyte PolicyTop = 16;

		/// <summary>
		/// Policy that aligns layers bottom-up.
		/// </summary>
		internal const sbyte PolicyBottom = 32;

		/// <summary>
		/// Policy that centers the source layers among the target layers.
		/// </summary>
		internal const sbyte PolicyCenter = 64;
		private const sbyte ModeMask = 3;
		private sbyte currentPolicy;

		/// <summary>
		/// Instantiates a new layer alignment strategy that aligns layers top-down.
		/// </summary>
		public LayerAligner() : this((NodeInsertionMode)(PolicyTop | PolicyAppend))
		{
		}

		/// <summary>
		/// Instantiates a new layer alignment strategy with the given policy.
		/// </summary>
		public LayerAligner(NodeInsertionMode policy) : base()
		{
			currentPolicy = (sbyte)policy;
		}

		/// <summary>
		/// Gets or sets the policy.
		/// </summary>
		/// <value>the current policy.</value>
		public virtual NodeInsertionMode Policy
		{
			get
			{
				return (NodeInsertionMode)currentPolicy;
			}
			set
			{
				currentPolicy = (sbyte)value;
			}
		}

		public virtual void AdjustLayers(LayoutGraph graph, IIncrementalItemInfoProvider ldp, ILayerList srcLayers, ILayerList targetLayers)
		{
			sbyte policy = (sbyte)Policy;
			// Prepend is the only mode with both low bits set (3); every other value, including
			// none and above, appends.
			bool append = !((policy & LayerAligner.ModeMask) == LayerAligner.ModeMask);
			switch ((sbyte)Policy)
			{
				case LayerAligner.PolicyAbove:
					// A negative offset makes CopyLayers insert one new layer at the top per
					// source layer, so all source layers end up above the existing targets.
					CopyLayers(srcLayers, targetLayers, -srcLayers.Size(), true);
					break;

				case LayerAligner.PolicyTop | LayerAligner.PolicyAppend:
				case LayerAligner.PolicyTop | LayerAligner.PolicyPrepend:
					CopyLayers(srcLayers, targetLayers, 0, append);
					break;

				case LayerAligner.PolicyBottom | LayerAligner.PolicyAppend:
				case LayerAligner.PolicyBottom | LayerAligner.PolicyPrepend:
					// Aligns the last source layer with the last target layer; with fewer targets
					// than sources the offset turns negative and new layers are added on top.
					CopyLayers(srcLayers, targetLayers, targetLayers.Size() - srcLayers.Size(), append);
					break;

				case LayerAligner.PolicyCenter | LayerAligner.PolicyAppend:
				case LayerAligner.PolicyCenter | LayerAligner.PolicyPrepend:
					// Integer division rounds toward zero. Example: 7 targets and 2 sources give
					// offset 2; 2 targets and 5 sources give -1, adding one layer on top.
					CopyLayers(srcLayers, targetLayers, (targetLayers.Size() - srcLayers.Size()) / 2, append);
					break;

				case LayerAligner.PolicyNone:
				default:
					// Offset equal to the target count places every source layer below all
					// existing ones.
					CopyLayers(srcLayers, targetLayers, targetLayers.Size(), true);
					break;
			}
		}

		private void CopyLayers(ILayerList source, ILayerList target, int offset, bool append)
		{
			int i = 0;
			// Each inserted top layer shifts existing targets down by one, so the offset is raised
			// until source index 0 maps to target index 0.
			while (offset < 0)
			{
				target.Insert(source.qnbifmke(i).Type, i);
				i++;
				offset++;
			}
			for (int index = 0; index < source.Size(); index++)
			{
				ILayerItem sourceLayer = source.qnbifmke(index);
				int targetIndex = index + offset;
				// Grows the target list at the bottom until the mapped index exists.
				while (target.Size() <= targetIndex)
				{
					target.Insert(sourceLayer.Type, target.Size());
				}
				ILayerItem targetLayer = target.qnbifmke(targetIndex);
				if (append)
				{
					// copy the source layer behind the target layer's nodes
					zaldaNia.jalsaTro.Algorithms.CellCursor cell = sourceLayer.List.FirstCell;
					while (cell != null)
					{
						zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node)cell.Info;
						targetLayer.Add(node);
						cell = cell.qnng();
					}
				}
				else
				{
					// copy the source layer in front of the target layer's nodes
					zaldaNia.jalsaTro.Algorithms.PointPath targetList = targetLayer.List;
					// Walking the source backwards and moving each added node to the front keeps
					// the source order ahead of the target's original nodes.
					zaldaNia.jalsaTro.Algorithms.CellCursor cell = sourceLayer.List.LastCell;
					while (cell != null)
					{
						zaldaNia.jalsaTro.Algorithms.Node node = (zaldaNia.jalsaTro.Algorithms.Node)cell.Info;
						targetLayer.Add(node);
						// move the added element in the target layer from the back to the front
						zaldaNia.jalsaTro.Algorithms.CellCursor last = targetList.LastCell;
						targetList.RemoveCell(last);
						targetList.AddFirstCell(last);
						cell = cell.tapt();
					}
				}
			}
		}
	}
}
