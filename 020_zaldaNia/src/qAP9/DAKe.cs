/*
 * Puts per-instance overrides on top of a qAKz. Each setting has a value field and a Set flag: a
 * getter returns the stored value once its setter has run, and otherwise asks the wrapped inner
 * object, so unset values follow later changes to inner. Setters store whatever they are given,
 * without the range checks or default substitution of the qAKz setters. Penalty settings are the
 * exception: this object holds its own lA8z from construction on and never reads inner's again.
 * YjbH clones the overlay by running qAKz.a and then restoring the Set flags.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace qAP9
{
	internal class DAKe : qAKz
	{
		/// <summary>
		/// Supplies every value whose Set flag is false; it is never replaced after construction.
		/// </summary>
		private qAKz inner;

		private double firstSegmentLength;

		/// <summary>
		/// Each Set flag records that the matching setter was called; the value field beside it is
		/// read only while the flag is true.
		/// </summary>
		private bool firstSegmentLengthSet;

		private double lastSegmentLength;

		private bool lastSegmentLengthSet;

		private double edgeToEdgeDistance;

		private bool edgeToEdgeDistanceSet;

		private double nodeCornerDistance;

		private bool nodeCornerDistanceSet;

		/// <summary>
		/// Enum values are kept as sbyte and cast back to the enum by the getter.
		/// </summary>
		private sbyte monotonicRestriction;

		private bool monotonicRestrictionSet;

		private sbyte routingStyle;

		private bool routingStyleSet;

		private double preferredOctilinearSegmentLength;

		private bool preferredOctilinearSegmentLengthSet;

		private double maximumOctilinearSegmentRatio;

		private bool maximumOctilinearSegmentRatioSet;

		private bool curveShortcuts;

		private bool curveShortcutsSet;

		private bool directContentRouting;

		private bool directContentRoutingSet;

		private double curveUTurnSymmetry;

		private bool curveUTurnSymmetrySet;

		/// <summary>
		/// Never null after construction; the xj7x getter returns it without consulting inner.
		/// </summary>
		private lA8z penaltySettings;

		private bool extraRoutingOption;

		private bool extraRoutingOptionSet;

		private System.Collections.Generic.IList<object> intermediatePoints;

		private bool intermediatePointsSet;

		private sbyte routingPolicy;

		private bool routingPolicySet;

		private sbyte sourceCurveConnectionStyle;

		private bool sourceCurveConnectionStyleSet;

		private sbyte targetCurveConnectionStyle;

		private bool targetCurveConnectionStyleSet;

		public DAKe(qAKz inner)
		{
			this.inner = inner;
			PenaltySettings xj7x = inner.xj7x;
			// An lA8z taken from inner is duplicated with CreateCopy; any other PenaltySettings is
			// wrapped in a new lA8z.
			if (xj7x is lA8z)
			{
				this.penaltySettings = (lA8z)xj7x.CreateCopy();
				return;
			}
			this.penaltySettings = new lA8z(xj7x);
		}

		[SpecialName]
		public override double ljNy()
		{
			// Falls back to inner until OjNS has been called. For example, if inner returns 5.0
			// and OjNS(-1) is then called, later reads return -1, because no default is
			// substituted here.
			if (!this.firstSegmentLengthSet)
			{
				return this.inner.ljNy();
			}
			return this.firstSegmentLength;
		}

		[SpecialName]
		public override void OjNS(double value)
		{
			// Unlike qAKz.OjNS, a negative value is stored as it is.
			this.firstSegmentLength = value;
			this.firstSegmentLengthSet = true;
		}

		[SpecialName]
		public override double ajN4()
		{
			if (!this.lastSegmentLengthSet)
			{
				return this.inner.ajN4();
			}
			return this.lastSegmentLength;
		}

		[SpecialName]
		public override void IjNQ(double value)
		{
			this.lastSegmentLength = value;
			this.lastSegmentLengthSet = true;
		}

		[SpecialName]
		public override double KjNz()
		{
			if (!this.edgeToEdgeDistanceSet)
			{
				return this.inner.KjNz();
			}
			return this.edgeToEdgeDistance;
		}

		[SpecialName]
		public override void wj7H(double value)
		{
			this.edgeToEdgeDistance = value;
			this.edgeToEdgeDistanceSet = true;
		}

		[SpecialName]
		public override double wj7A()
		{
			if (!this.nodeCornerDistanceSet)
			{
				return this.inner.wj7A();
			}
			return this.nodeCornerDistance;
		}

		[SpecialName]
		public override void xj7V(double value)
		{
			this.nodeCornerDistance = value;
			this.nodeCornerDistanceSet = true;
		}

		[SpecialName]
		public override Rl6M Vj7q()
		{
			if (!this.monotonicRestrictionSet)
			{
				return this.inner.Vj7q();
			}
			return (Rl6M)this.monotonicRestriction;
		}

		[SpecialName]
		public override void yj7l(Rl6M value)
		{
			// Any cast value is stored, so a value outside 0 to 3, which qAKz would reset to 0, is
			// kept here.
			this.monotonicRestriction = (sbyte)value;
			this.monotonicRestrictionSet = true;
		}

		[SpecialName]
		public override EdgeRouteStyle Wj7h()
		{
			if (!this.routingStyleSet)
			{
				return this.inner.Wj7h();
			}
			return (EdgeRouteStyle)this.routingStyle;
		}

		[SpecialName]
		public override void vj7R(EdgeRouteStyle value)
		{
			// There is no check against the accepted styles, so a value that qAKz.vj7R would
			// reject with an ArgumentException is kept.
			this.routingStyle = (sbyte)value;
			this.routingStyleSet = true;
		}

		[SpecialName]
		public override double Sj7G()
		{
			if (!this.preferredOctilinearSegmentLengthSet)
			{
				return this.inner.Sj7G();
			}
			return this.preferredOctilinearSegmentLength;
		}

		[SpecialName]
		public override void xj7P(double value)
		{
			this.preferredOctilinearSegmentLength = value;
			this.preferredOctilinearSegmentLengthSet = true;
		}

		[SpecialName]
		public override double Uj7j()
		{
			if (!this.maximumOctilinearSegmentRatioSet)
			{
				return this.inner.Uj7j();
			}
			return this.maximumOctilinearSegmentRatio;
		}

		[SpecialName]
		public override void oj7Y(double value)
		{
			this.maximumOctilinearSegmentRatio = value;
			this.maximumOctilinearSegmentRatioSet = true;
		}

		[SpecialName]
		public override bool Wj7u()
		{
			if (!this.curveShortcutsSet)
			{
				return this.inner.Wj7u();
			}
			return this.curveShortcuts;
		}

		[SpecialName]
		public override void Rj73(bool value)
		{
			this.curveShortcuts = value;
			this.curveShortcutsSet = true;
		}

		[SpecialName]
		public override bool Aj7O()
		{
			if (!this.directContentRoutingSet)
			{
				return this.inner.Aj7O();
			}
			return this.directContentRouting;
		}

		[SpecialName]
		public override void aj71(bool value)
		{
			this.directContentRouting = value;
			this.directContentRoutingSet = true;
		}

		[SpecialName]
		public override double wj7m()
		{
			if (!this.curveUTurnSymmetrySet)
			{
				return this.inner.wj7m();
			}
			return this.curveUTurnSymmetry;
		}

		[SpecialName]
		public override void ij7p(double value)
		{
			// There is no range check here, while qAKz.ij7p throws for values outside 0 to 1.
			this.curveUTurnSymmetry = value;
			this.curveUTurnSymmetrySet = true;
		}

		/// <summary>
		/// This setting has no Set flag, so reads never reach inner.
		/// </summary>
		public override PenaltySettings xj7x
		{
			get
			{
				return this.penaltySettings;
			}
			set
			{
				// An lA8z is stored as the same instance; any other type is wrapped in a new lA8z.
				if (value is lA8z)
				{
					this.penaltySettings = (lA8z)value;
					return;
				}
				this.penaltySettings = new lA8z(value);
			}
		}

		[SpecialName]
		public override bool xj7F()
		{
			if (!this.extraRoutingOptionSet)
			{
				return this.inner.xj7F();
			}
			return this.extraRoutingOption;
		}

		[SpecialName]
		public override void oj7T(bool value)
		{
			this.extraRoutingOption = value;
			this.extraRoutingOptionSet = true;
		}

		/// <summary>
		/// Setting null also counts as an override, so the getter then returns null even when inner
		/// has a list.
		/// </summary>
		public override System.Collections.Generic.IList<object> Ej75
		{
			get
			{
				if (!this.intermediatePointsSet)
				{
					return this.inner.Ej75;
				}
				return this.intermediatePoints;
			}
			set
			{
				this.intermediatePoints = value;
				this.intermediatePointsSet = true;
			}
		}

		[SpecialName]
		public override Il6E Bj7v()
		{
			if (!this.routingPolicySet)
			{
				return this.inner.Bj7v();
			}
			return (Il6E)this.routingPolicy;
		}

		[SpecialName]
		public override void Ij7B(Il6E value)
		{
			this.routingPolicy = (sbyte)value;
			this.routingPolicySet = true;
		}

		[SpecialName]
		public override hqQR Fj7E()
		{
			if (!this.sourceCurveConnectionStyleSet)
			{
				return this.inner.Fj7E();
			}
			return (hqQR)this.sourceCurveConnectionStyle;
		}

		[SpecialName]
		public override void aj7e(hqQR value)
		{
			this.sourceCurveConnectionStyle = (sbyte)value;
			this.sourceCurveConnectionStyleSet = true;
		}

		[SpecialName]
		public override hqQR Tj72()
		{
			if (!this.targetCurveConnectionStyleSet)
			{
				return this.inner.Tj72();
			}
			return (hqQR)this.targetCurveConnectionStyle;
		}

		[SpecialName]
		public override void lj7b(hqQR value)
		{
			this.targetCurveConnectionStyle = (sbyte)value;
			this.targetCurveConnectionStyleSet = true;
		}

		public override qAKz YjbH()
		{
			// The copy wraps the same inner object, and its penalty settings come from inner, as
			// in the constructor, until qAKz.a replaces them.
			DAKe copy = new DAKe(this.inner);
			// qAKz.a reads through this object's getters and writes through the copy's setters,
			// which sets every Set flag on the copy to true.
			qAKz.a(this, copy);
			// Restoring the flags lets unset settings on the copy fall back to inner again, while
			// set ones keep the values just copied; all sixteen flags are restored.
			copy.firstSegmentLengthSet = this.firstSegmentLengthSet;
			copy.lastSegmentLengthSet = this.lastSegmentLengthSet;
			copy.edgeToEdgeDistanceSet = this.edgeToEdgeDistanceSet;
			copy.nodeCornerDistanceSet = this.nodeCornerDistanceSet;
			copy.monotonicRestrictionSet = this.monotonicRestrictionSet;
			copy.routingStyleSet = this.routingStyleSet;
			copy.curveShortcutsSet = this.curveShortcutsSet;
			copy.extraRoutingOptionSet = this.extraRoutingOptionSet;
			copy.intermediatePointsSet = this.intermediatePointsSet;
			copy.sourceCurveConnectionStyleSet = this.sourceCurveConnectionStyleSet;
			copy.targetCurveConnectionStyleSet = this.targetCurveConnectionStyleSet;
			copy.routingPolicySet = this.routingPolicySet;
			copy.maximumOctilinearSegmentRatioSet = this.maximumOctilinearSegmentRatioSet;
			copy.preferredOctilinearSegmentLengthSet = this.preferredOctilinearSegmentLengthSet;
			copy.directContentRoutingSet = this.directContentRoutingSet;
			copy.curveUTurnSymmetrySet = this.curveUTurnSymmetrySet;
			return copy;
		}
	}
}
