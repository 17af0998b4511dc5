/*
 * Edge label layout variant of DescribedGroup: it keeps an optional label candidate descriptor
 * and, when one is present, forwards its node overlap penalty, edge overlap penalty and profit to
 * OSXI, nSXv and aSX5 on the base. Here the owner is an IEdgeLabelLayout. ProfitCalculator reads
 * the profit back through Descriptor.
 */
using AlgorithmCore;
using GraphCore;

namespace GraphLayout
{
	public class DescribedNode : EdgeLabelLayoutBase
	{
		[Nullable]
		public ILabelCandidate Descriptor
		{
			get
			{
				return this.descriptor;
			}
			private set
			{
				this.descriptor = value;
			}
		}

		/// <summary>
		/// A null descriptor skips the base calls. This overload passes false as the base flag.
		/// </summary>
		public DescribedNode([NotNull] LayoutPoint pos, [NotNull] LayoutSize size, [NotNull] object param, [NotNull] IEdgeLabelLayout owner, [Nullable] ILabelCandidate descriptor) : base(pos, size, param, owner, false)
		{
			this.Descriptor = descriptor;
			if (descriptor != null)
			{
				base.OSXI(descriptor.NodeOverlapPenalty);
				base.nSXv(descriptor.EdgeOverlapPenalty);
				base.aSX5(descriptor.Profit);
			}
		}

		public DescribedNode([NotNull] ILabelBounds orientedBox, [NotNull] object param, [NotNull] IEdgeLabelLayout owner, bool flag, [Nullable] ILabelCandidate descriptor) : base(orientedBox, param, owner, flag)
		{
			this.Descriptor = descriptor;
			if (descriptor != null)
			{
				base.OSXI(descriptor.NodeOverlapPenalty);
				base.nSXv(descriptor.EdgeOverlapPenalty);
				base.aSX5(descriptor.Profit);
			}
		}

		public DescribedNode([NotNull] LayoutPoint pos, [NotNull] LayoutSize size, [NotNull] object param, [NotNull] IEdgeLabelLayout owner, bool flag, [Nullable] ILabelCandidate descriptor) : base(pos, size, param, owner, flag)
		{
			this.Descriptor = descriptor;
			if (descriptor != null)
			{
				base.OSXI(descriptor.NodeOverlapPenalty);
				base.nSXv(descriptor.EdgeOverlapPenalty);
				base.aSX5(descriptor.Profit);
			}
		}

		/// <summary>
		/// Assigned only by the constructors.
		/// </summary>
		private ILabelCandidate descriptor;
	}
}
