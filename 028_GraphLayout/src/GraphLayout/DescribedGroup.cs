/*
 * A label visual that keeps an optional label candidate descriptor. When a descriptor is given,
 * its node overlap penalty, edge overlap penalty and profit are passed to the base through OSXI,
 * nSXv and aSX5. The three constructors differ only in how the base geometry is supplied.
 * ProfitCalculator reads Descriptor back.
 */
using AlgorithmCore;
using GraphCore;

namespace GraphLayout
{
	public class DescribedGroup : ILabelVisual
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
		/// With a null descriptor the three base calls are skipped. This constructor passes false
		/// as the base flag.
		/// </summary>
		public DescribedGroup([NotNull] LayoutPoint pos, [NotNull] LayoutSize size, [NotNull] object param, [NotNull] GroupOwner owner, [Nullable] ILabelCandidate descriptor) : base(pos, size, param, owner, false)
		{
			this.Descriptor = descriptor;
			if (descriptor != null)
			{
				base.OSXI(descriptor.NodeOverlapPenalty);
				base.nSXv(descriptor.EdgeOverlapPenalty);
				base.aSX5(descriptor.Profit);
			}
		}

		public DescribedGroup([NotNull] ILabelBounds orientedBox, [NotNull] object param, [NotNull] GroupOwner owner, bool flag, [Nullable] ILabelCandidate descriptor) : base(orientedBox, param, owner, flag)
		{
			this.Descriptor = descriptor;
			if (descriptor != null)
			{
				base.OSXI(descriptor.NodeOverlapPenalty);
				base.nSXv(descriptor.EdgeOverlapPenalty);
				base.aSX5(descriptor.Profit);
			}
		}

		public DescribedGroup([NotNull] LayoutPoint pos, [NotNull] LayoutSize size, [NotNull] object param, [NotNull] GroupOwner owner, bool flag, [Nullable] ILabelCandidate descriptor) : base(pos, size, param, owner, flag)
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
		/// Only the constructors assign it.
		/// </summary>
		private ILabelCandidate descriptor;
	}
}
