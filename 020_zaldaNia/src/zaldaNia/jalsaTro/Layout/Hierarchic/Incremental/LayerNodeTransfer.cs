namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	using System;
	using zaldaNia.jalsaTro.Algorithms;
	/// <summary>
	/// Moves the nodes of source layers into target layers. The policy determines
	/// the offset of the target layers and whether the order of the nodes is kept.
	/// </summary>
	/// <seealso cref="LabelAddPosition"/>
	public class LayerNodeTransfer : ILayerConnector
	{
		internal const sbyte NoneFlag = 0;
		internal const sbyte ForwardFlag = 1;
		internal const sbyte BothDirectionsFlag = 3;
		internal const sbyte BackwardFlag = 2;
		private const sbyte GroupFlag = 8;
		internal const sbyte ReversedFlag = 16;
		internal const sbyte CompactFlag = 32;
		internal const sbyte ExtendedFlag = 64;
		private const sbyte DirectionMask = 3;
		/// <summary>
		/// The mode bits sit above the two direction bits. A policy combines one mode with a
		/// direction.
		/// </summary>
		private const sbyte ModeMask = GroupFlag | ReversedFlag | CompactFlag | ExtendedFlag;
		private sbyte m_policy;

		/// <summary>
		/// Creates a LayerNodeTransfer instance with the default policy.
		/// </summary>
		public LayerNodeTransfer() : this((LabelAddPosition)(ReversedFlag | BackwardFlag))
		{
		}

		/// <summary>
		/// Creates a LayerNodeTransfer instance.
		/// </summary>
		/// <param name="policy">the policy to determine the relocation of the nodes.</param>
		public LayerNodeTransfer(LabelAddPosition policy)
		{
			m_policy = (sbyte)policy;
		}

		/// <summary>
		/// Gets or sets the <see cref="LabelAddPosition">policy</see>.
		/// </summary>
		public virtual LabelAddPosition Policy
		{
			get
			{
				return (LabelAddPosition)m_policy;
			}
			set
			{
				m_policy = (sbyte)value;
			}
		}

		/// <summary>
		/// Moves the nodes of the source layers into the target layers.
		/// </summary>
		public virtual void MergeLayers(LayoutGraph graph, IItemDataProvider ldp, ILayerList srcLayers, ILayerList targetLayers)
		{
			sbyte policy = (sbyte)Policy;
			// The order is kept unless both direction bits are set. A BothDirections policy
			// reverses the nodes in each layer.
			bool keepOrder = (policy & DirectionMask) != DirectionMask;
			switch ((sbyte)Policy)
			{
			// Forward places the source layers before the existing ones. The negative offset makes
			// setRefLayerIndex insert that many empty layers at the front.
			case ForwardFlag:
			{
				this.setRefLayerIndex(srcLayers, targetLayers, -srcLayers.Size(), true);
				return;
			}
			// Reversed overlays the source layers onto the target layers, starting at the first
			// one.
			case ReversedFlag | BackwardFlag:
			case ReversedFlag | BothDirectionsFlag:
			{
				this.setRefLayerIndex(srcLayers, targetLayers, 0, keepOrder);
				return;
			}
			// Compact aligns the source layers with the end of the target layers. If there are
			// more source layers, the offset goes negative and layers are prepended.
			case CompactFlag | BackwardFlag:
			case CompactFlag | BothDirectionsFlag:
			{
				this.setRefLayerIndex(srcLayers, targetLayers, targetLayers.Size() - srcLayers.Size(), keepOrder);
				return;
			}
			// Extended centres the source layers. Integer division rounds toward zero, so 7 target
			// and 2 source layers give an offset of 2.
			case ExtendedFlag | BackwardFlag:
			case ExtendedFlag | BothDirectionsFlag:
			{
				this.setRefLayerIndex(srcLayers, targetLayers, (targetLayers.Size() - srcLayers.Size()) / 2, keepOrder);
				return;
			}
			// Unlisted combinations, such as a mode without a direction, append the source layers
			// after the last target layer.
			case NoneFlag:
			default:
			{
				this.setRefLayerIndex(srcLayers, targetLayers, targetLayers.Size(), true);
				return;
			}
			}
		}

		/// <summary>
		/// Puts source layer i into target layer i + offset. Missing layers are created with the
		/// source layer's type, at the front for a negative offset and at the end otherwise.
		/// </summary>
		private void setRefLayerIndex(ILayerList srcLayers, ILayerList targetLayers, int offset, bool keepOrder)
		{
			// fill in necessary layers, for shifting
			int index = 0;
			while (offset < 0)
			{
				// The type is taken from the source layer that will later land at this index.
				targetLayers.Insert(srcLayers.GetRow(index).Type, index);
				index++;
				offset++;
			}
			for (int i = 0; i < srcLayers.Size(); i++)
			{
				ILayer sourceLayer = srcLayers.GetRow(i);
				int targetIndex = i + offset;
				while (targetLayers.Size() <= targetIndex)
				{
					targetLayers.Insert(sourceLayer.Type, targetLayers.Size());
				}
				ILayer targetLayer = targetLayers.GetRow(targetIndex);
				if (keepOrder)
				{
					// The walk runs from FirstCell through Previous(). Each node is appended, so
					// the target keeps the order of that walk.
					for (LinkedNode cell = sourceLayer.List.FirstCell; cell != null; cell = cell.Previous())
					{
						Node node = (Node)cell.Info;
						targetLayer.Add(node);
					}
				}
				else
				{
					// The walk starts at LastCell and goes through Next(). Each appended cell is
					// moved to the front, so the order ends up mirrored against the keepOrder
					// branch.
					for (LinkedNode cell2 = sourceLayer.List.LastCell; cell2 != null; cell2 = cell2.Next())
					{
						Node node2 = (Node)cell2.Info;
						targetLayer.Add(node2);
						DoublyLinkedList list = targetLayer.List;
						LinkedNode lastCell = list.LastCell;
						list.RemoveCell(lastCell);
						list.AddFirstCell(lastCell);
					}
				}
			}
		}
	}
}
