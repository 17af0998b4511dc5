using System;

namespace qAP9
{
	public class mq4W : uq4l
	{

		/// <summary>
		/// Creates a new instance.
		/// </summary>
		public mq4W()
		{
		}

		/// <summary>
		/// Provides the default model parameter.
		/// </summary>
		[NotNull]
		public virtual object RjDA
		{
			get
			{
				return new Tq4X(-20, -20);
			}
		}

		/// <summary>
		/// Retrieves the label bounds for the given model parameter in absolute coordinates.
		/// </summary>
		/// <param name="labelSize"> size of label </param>
		/// <param name="nodeLayout"> the layout of the node owning the label </param>
		/// <param name="param"> The model parameter </param>
		/// <returns> The label bounds. </returns>
		public virtual nhmK HjEM(Bhm5 labelSize, eAYX nodeLayout, object param)
		{
			Tq4X eparam = (Tq4X)param;

			double labelHeight = labelSize.Height;

			return new nhmK(eparam.cq4J - labelHeight * eparam.Mq4C + nodeLayout.X, eparam.Eq4K - labelHeight * eparam.Uq4r + nodeLayout.Y, labelSize.Width, labelHeight, eparam.Mq4C, eparam.Uq4r);
		}

		/// <summary>
		/// Retrieves the label preferences for a specific label layout.
		/// </summary>
		/// <param name="labelLayout"> The used label layout. </param>
		/// <param name="nodeLayout"> The layout of the node owning the label. </param>
		/// <returns> The corresponding label preference. </returns>
		[NotNull]
		public virtual qqOh ejEi([NotNull] gAYd labelLayout, [NotNull] eAYX nodeLayout)
		{
			Rlq1 emmp = new Rlq1(labelLayout.CjeS, labelLayout.djeQ, labelLayout, false);
			qqOh managerModelPreference = new qqOh
			{
				emmp
			};
			return managerModelPreference;
		}

		/// <summary>
		/// Determine the model parameter matching the current layout of a label.
		/// </summary>
		/// <param name="labelBounds"> The bounds of the label in absolute coordinates. </param>
		/// <param name="nodeLayout"> The layout of the node owning the label in absolute coordinates. </param>
		/// <returns> The label model parameter. </returns>
		[NotNull]
		public virtual object GjEb([NotNull] nhmK labelBounds, [NotNull] eAYX nodeLayout)
		{
			if (VlAI.a(labelBounds))
			{
				throw new System.ArgumentException("Invalid label bounds: " + labelBounds);
			}
			double xc = labelBounds.BYvb();
			double yc = labelBounds.lYvM();

			double labelHeight = labelBounds.Vj2V;

			// offset of the label relative to the node
			double distanceToNode = labelBounds.qYv6() + (labelHeight * xc) - nodeLayout.X;
			double distanceFromNode = labelBounds.QYvB() + (labelHeight * yc) - nodeLayout.Y;

			/* Construct and return the model parameter to match the label */
			return new Tq4X(distanceToNode, distanceFromNode, xc, yc);
		}

		/// <summary>
		/// A model parameter that stores the label's offset to its node.
		/// </summary>
		public class Tq4X
		{
			internal double cq4J;
			internal double Eq4K;
			internal double Mq4C;
			internal double Uq4r;

			/// <summary>
			/// Creates a new instance.
			/// </summary>
			public Tq4X() : this(0.0d, 0.0d, 0.0d, -1.0d)
			{
			}

			/// <summary>
			/// Creates a new instance.
			/// </summary>
			/// <param name="x"> The x coordinate to be used by the new model parameter. </param>
			/// <param name="y"> The y coordinate to be used by the new model parameter. </param>
			public Tq4X(double x, double y) : this(x, y, 0.0d, -1.0d)
			{
			}

			internal Tq4X(double x, double y, double newModelOrientationCos, double newModelOrientationSin)
			{
				this.cq4J = x;
				this.Eq4K = y;
				this.Mq4C = newModelOrientationCos;
				this.Uq4r = newModelOrientationSin;
			}

			/// <summary>
			/// Retrieves the offset stored in this instance.
			/// </summary>
			[NotNull]
			public virtual fhpl CjDf
			{
				get
				{
					return new fhpl(cq4J, Eq4K);
				}
			}

			/// <summary>
			/// Modifies this model parameter's offset to the node.
			/// </summary>
			/// <param name="newXOffset"> The new offset in x-coordinate direction. </param>
			/// <param name="newYOffset"> The new offset in y-coordinate direction. </param>
			public virtual void YjeU(double newXOffset, double newYOffset)
			{
				cq4J = newXOffset;
				Eq4K = newYOffset;
			}
		}
	}
}
