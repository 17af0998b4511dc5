using System;

namespace qAP9
{
	public class jq4d : DqSw
	{
		public jq4d()
		{
		}

		[NotNull]
		public virtual object RjDA
		{
			get
			{
				return new Sq4x(20, 20, 0);
			}
		}

		[NotNull]
		public virtual object GjEb([NotNull] nhmK labelBounds, [NotNull] RAY7 edgeLayout, [NotNull] eAYX sourceLayout, [NotNull] eAYX targetLayout)
		{
			if (VlAI.a(labelBounds))
			{
				throw new System.ArgumentException("Invalid label bounds: " + labelBounds);
			}

			// Get the source port in absolute coordinates
			fhpl q = edgeLayout.SourcePoint;
			q = new fhpl(q.X + sourceLayout.X + sourceLayout.Aj2A / 2, q.Y + sourceLayout.Y + sourceLayout.Vj2V / 2);

			// Compute the direction of the first edge segment in absolute coordinates
			// If there are no bends, take the target port
			fhpl o;

			if (edgeLayout.Jjep() > 0)
			{
				o = edgeLayout.kje9(0);
			}
			else
			{
				o = edgeLayout.TargetPoint;
				o = new fhpl(o.X + targetLayout.X + targetLayout.Aj2A / 2, o.Y + targetLayout.Y + targetLayout.Vj2V / 2);
			}

			double targetEdgeDirection = GetAngle(q, o);

			// The center of the label
			vAxE labelRect = labelBounds.Oje4;
			fhpl offsetPoint = new fhpl(labelRect.X + labelRect.Width / 2, labelRect.Y + labelRect.Height / 2);

			// The angle of the vector from source to label
			double labelEdgeDirection = GetAngle(q, offsetPoint) - targetEdgeDirection;

			// Compute distance
			double distanceToSource = 0;

			double dx = (offsetPoint.X - q.X);
			double dy = (offsetPoint.Y - q.Y);

			if (dx != 0 || dy != 0)
			{
				distanceToSource = Math.Sqrt(dx * dx + dy * dy);
			}

			return CreateParameter(distanceToSource, labelEdgeDirection, labelBounds.hjay);
		}

		private object CreateParameter(double distance, double angleOffset, double rotation)
		{
			return new Sq4x(distance, angleOffset, rotation);
		}

		private double GetAngle(fhpl start, fhpl end)
		{
			double x = end.X - start.X;
			double y = end.Y - start.Y;

			if (x == 0 && y == 0)
			{
				return 0;
			}
			return Math.Atan2(y, x);
		}

		public virtual nhmK HjEM(Bhm5 labelSize, RAY7 edgeLayout, eAYX sourceLayout, eAYX targetLayout, object parameter)
		{
			// get the source port in absolute coordinates
			fhpl sourcePoint = edgeLayout.SourcePoint;
			sourcePoint = new fhpl(sourcePoint.X + sourceLayout.X + sourceLayout.Aj2A / 2, sourcePoint.Y + sourceLayout.Y + sourceLayout.Vj2V / 2);

			fhpl refPoint;
			if (edgeLayout.Jjep() > 0)
			{
				refPoint = edgeLayout.kje9(0);
			}
			else
			{
				refPoint = edgeLayout.TargetPoint;
				refPoint = new fhpl(refPoint.X + targetLayout.X + targetLayout.Aj2A / 2, refPoint.Y + targetLayout.Y + targetLayout.Vj2V / 2);
			}

			// compute edge direction from the source port:
			double edgeAngle = GetAngle(sourcePoint, refPoint);

			Sq4x p = (parameter != null) ? ((Sq4x) parameter) : (Sq4x) RjDA;

			// Adjust absolute angle with the angle offset
			double angle = edgeAngle + p.Kq45;

			// Compute sin and cos
			double cosValue = Math.Cos(angle);
			double sinValue = Math.Sin(angle);

			// Create label rectangle - width and height is equal to the given label's preferred size
			nhmK bounds = new nhmK(0, 0, labelSize.Width, labelSize.Height);
			bounds.hjay = p.hjay;

			vAxE size = bounds.Oje4;

			// Compute top-left corner of label based on source port, distance and sin/cos
			fhpl q = new fhpl(sourcePoint.X + cosValue * p.Hq4g - size.Width / 2, sourcePoint.Y + sinValue * p.Hq4g - size.Height / 2);

			// Move the label bounds to that position
			bounds.djKu(q.rhp3 + size.Width * 0.5, q.LhpO + size.Height * 0.5);
			return bounds;
		}

		[NotNull]
		public virtual qqOh ejEi([NotNull] PAYe labelLayout, [NotNull] RAY7 edgeLayout, [NotNull] eAYX sourceLayout, [NotNull] eAYX targetLayout)
		{
			qqOh result = new qqOh();

			bool leftHanded = labelLayout.mj2H.Ljfx();

			result.Add(new Nq41(labelLayout.CjeS, labelLayout.djeQ, labelLayout, leftHanded));
			return result;
		}

		public class Sq4x
		{
			internal double Hq4g;
			internal double Kq45;
			internal double sq4o;

			public Sq4x() : this(50, 0, 0)
			{
			}

			public Sq4x(double radius, double theta, double angle = 0)
			{
				Hq4g = radius;
				Kq45 = theta;
				sq4o = angle;
			}

			public virtual double hjay
			{
				get
				{
					return sq4o;
				}
				set
				{
					sq4o = value;
				}
			}

			[NotNull]
			public virtual fhpl CjDf
			{
				get
				{
					return new fhpl(Hq4g, Kq45);
				}
			}

			public virtual void YjeU(double radius, double theta)
			{
				Hq4g = radius;
				Kq45 = theta;
			}

			public override string ToString()
			{
				return GetType() + " radius=" + Hq4g + "  theta(deg)=" + ih1s.dh1Z(Kq45);
			}
		}
	}
}
