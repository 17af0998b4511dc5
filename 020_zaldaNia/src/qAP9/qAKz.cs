/*
 * Holds per-edge routing settings, with checked setters and copy support. Length and distance
 * setters replace a negative value with the field's default. Enum and ratio setters either fall
 * back to 0 or throw an ArgumentException, and penalty settings may never be null. YjbH builds a
 * fresh instance and fills it through a(), which copies each setting with the source's getters and
 * the target's setters, so the target's own checks and overrides apply to every value.
 */
using System;
using System.Collections;

namespace qAP9
{
	public class qAKz
	{
		/// <summary>
		/// Enum settings are kept as sbyte, and each starts at 0 cast to its enum.
		/// </summary>
		private sbyte monotonicRestriction;

		private sbyte routingStyle;

		private sbyte routingPolicy;

		private bool curveShortcuts;

		private bool directContentRouting;

		private double curveUTurnSymmetry;

		private sbyte sourceCurveConnectionStyle;

		private sbyte targetCurveConnectionStyle;

		/// <summary>
		/// Starts as a new PenaltySettings and can never be set to null.
		/// </summary>
		private PenaltySettings penaltySettings;

		private bool extraRoutingOption;

		private System.Collections.Generic.IList<object> intermediatePoints;

		/// <summary>
		/// These are the defaults that the setters below restore on negative input.
		/// </summary>
		private double firstSegmentLength = 5.0;

		private double lastSegmentLength = 10.0;

		private double edgeToEdgeDistance = 3.0;

		private double nodeCornerDistance = 3.0;

		private double preferredOctilinearSegmentLength = 30.0;

		private double maximumOctilinearSegmentRatio = 0.3;

		public qAKz()
		{
			this.penaltySettings = new PenaltySettings();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double ljNy()
		{
			return this.firstSegmentLength;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void OjNS(double value)
		{
			// For example, OjNS(-2) stores 5.0, while OjNS(0) stores 0.
			this.firstSegmentLength = ((value < 0.0) ? 5.0 : value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double ajN4()
		{
			return this.lastSegmentLength;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void IjNQ(double value)
		{
			this.lastSegmentLength = ((value < 0.0) ? 10.0 : value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double KjNz()
		{
			return this.edgeToEdgeDistance;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void wj7H(double value)
		{
			this.edgeToEdgeDistance = ((value < 0.0) ? 3.0 : value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double wj7A()
		{
			return this.nodeCornerDistance;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void xj7V(double value)
		{
			this.nodeCornerDistance = ((value < 0.0) ? 3.0 : value);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual Rl6M Vj7q()
		{
			return (Rl6M)this.monotonicRestriction;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void yj7l(Rl6M value)
		{
			sbyte raw = (sbyte)value;
			// Raw values 0 to 3 are accepted; anything else, such as 7, becomes 0 without
			// throwing.
			if (raw >= 0 && raw <= 3)
			{
				this.monotonicRestriction = raw;
				return;
			}
			this.monotonicRestriction = 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual EdgeRouteStyle Wj7h()
		{
			return (EdgeRouteStyle)this.routingStyle;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void vj7R(EdgeRouteStyle value)
		{
			// Only A, gh and NC are accepted; any other value throws, with the raw number in the
			// message.
			if (value == EdgeRouteStyle.A || value == EdgeRouteStyle.gh || value == EdgeRouteStyle.NC)
			{
				this.routingStyle = (sbyte)value;
				return;
			}
			throw new System.ArgumentException("Unknown routing style: " + ((sbyte)value).ToString());
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual Il6E Bj7v()
		{
			return (Il6E)this.routingPolicy;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Ij7B(Il6E value)
		{
			if (value == Il6E.A || value == Il6E.gh || value == Il6E.NC)
			{
				this.routingPolicy = (sbyte)value;
				return;
			}
			throw new System.ArgumentException("Unknown routing policy: " + ((sbyte)value).ToString());
		}

		[NotNull]
		public virtual PenaltySettings xj7x
		{
			get
			{
				return this.penaltySettings;
			}
			set
			{
				// Null is rejected with an ArgumentException.
				if (value == null)
				{
					throw new System.ArgumentException("penaltySettings must not be null");
				}
				this.penaltySettings = value;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool xj7F()
		{
			return this.extraRoutingOption;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void oj7T(bool value)
		{
			this.extraRoutingOption = value;
		}

		/// <summary>
		/// May be null. The list is stored as given, so later changes the caller makes to it show
		/// here.
		/// </summary>
		[CanBeNull]
		public virtual System.Collections.Generic.IList<object> Ej75
		{
			get
			{
				return this.intermediatePoints;
			}
			set
			{
				this.intermediatePoints = value;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool Wj7u()
		{
			return this.curveShortcuts;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Rj73(bool value)
		{
			this.curveShortcuts = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual bool Aj7O()
		{
			return this.directContentRouting;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void aj71(bool value)
		{
			this.directContentRouting = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double wj7m()
		{
			return this.curveUTurnSymmetry;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void ij7p(double value)
		{
			// The valid range is 0 to 1 inclusive; for example, 1.0 is stored, while 1.01 throws.
			if (value < 0.0)
			{
				throw new System.ArgumentException("Curve u-turn symmetry must not be negative");
			}
			if (value > 1.0)
			{
				throw new System.ArgumentException("Curve u-turn symmetry has to be less or equal to one");
			}
			this.curveUTurnSymmetry = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual hqQR Fj7E()
		{
			return (hqQR)this.sourceCurveConnectionStyle;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void aj7e(hqQR value)
		{
			// Only A and gh pass; lj7b applies the same rule to the target style.
			if (value != hqQR.A && value != hqQR.gh)
			{
				throw new System.ArgumentException("Unknown curve connection style: " + ((sbyte)value).ToString());
			}
			this.sourceCurveConnectionStyle = (sbyte)value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual hqQR Tj72()
		{
			return (hqQR)this.targetCurveConnectionStyle;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void lj7b(hqQR value)
		{
			if (value != hqQR.A && value != hqQR.gh)
			{
				throw new System.ArgumentException("Unknown curve connection style: " + ((sbyte)value).ToString());
			}
			this.targetCurveConnectionStyle = (sbyte)value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Sj7G()
		{
			return this.preferredOctilinearSegmentLength;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void xj7P(double value)
		{
			// Zero is allowed. Unlike the segment lengths above, a negative value throws instead
			// of resetting to a default.
			if (value < 0.0)
			{
				throw new System.ArgumentException("The preferred octilinear segment length is negative: " + value.ToString());
			}
			this.preferredOctilinearSegmentLength = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual double Uj7j()
		{
			return this.maximumOctilinearSegmentRatio;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void oj7Y(double value)
		{
			// The valid range is 0 to 0.5 inclusive, and the 0.3 default lies inside it.
			if (value < 0.0 || value > 0.5)
			{
				throw new System.ArgumentException("The maximum octilinear segment ratio is negative or greater than 0.5: " + value.ToString());
			}
			this.maximumOctilinearSegmentRatio = value;
		}

		[NotNull]
		public virtual qAKz YjbH()
		{
			qAKz copy = new qAKz();
			qAKz.a(this, copy);
			return copy;
		}

		/// <summary>
		/// Copies in a fixed order through virtual members, so a subclass target such as DAKe
		/// records each value as its own override. If a setter throws, the copy stops, and the
		/// later settings keep the target's earlier values.
		/// </summary>
		internal static void a(qAKz source, qAKz target)
		{
			target.OjNS(source.ljNy());
			target.IjNQ(source.ajN4());
			target.wj7H(source.KjNz());
			target.xj7V(source.wj7A());
			target.yj7l(source.Vj7q());
			target.vj7R(source.Wj7h());
			target.Ij7B(source.Bj7v());
			target.Rj73(source.Wj7u());
			target.aj71(source.Aj7O());
			target.ij7p(source.wj7m());
			target.aj7e(source.Fj7E());
			target.lj7b(source.Tj72());
			target.xj7P(source.Sj7G());
			target.oj7Y(source.Uj7j());
			// The target gets a CreateCopy of the penalty settings, not the source's instance.
			target.xj7x = source.xj7x.CreateCopy();
			target.oj7T(source.xj7F());
			// A non-null point list is wrapped in a new Lqf3, so the target does not hold the
			// source's list object; null stays null.
			target.Ej75 = ((source.Ej75 == null) ? null : new Lqf3(source.Ej75));
		}
	}
}
