/*
 * Holds exterior-edge settings with these defaults: off, edge distance 10, circle distance 20,
 * preferred angle 10, curve length 20 and smoothness 0.7. Each value has a virtual getter and
 * setter. A setter that rejects its input throws ArgumentException and keeps the stored value.
 */
using System;
using System.Runtime.CompilerServices;

namespace qAP9
{
	
	public class ExteriorEdgeDescriptor
	{
		private bool enabled;

		private double exteriorEdgeDistance = 10.0;

		private double circleDistance = 20.0;

		private double preferredAngle = 10.0;

		private double preferredCurveLength = 20.0;

		private double smoothness = 0.7;

		[SpecialName]
		public virtual double QY3K()
		{
			return exteriorEdgeDistance;
		}

		[SpecialName]
		public virtual void eY3C(double distance)
		{
			// Only strictly negative distances fail; 0 is stored.
			if (distance < 0.0)
			{
				throw new ArgumentException($"Negative exterior edge-to-edge distance: {distance}");
			}
			exteriorEdgeDistance = distance;
		}

		[SpecialName]
		public virtual double GetPreferredAngle()
		{
			return preferredAngle;
		}

		[SpecialName]
		public virtual void SetPreferredAngle(double angle)
		{
			// Both ends are inclusive: 0 and 45 pass, while 45.5 and -1 throw.
			if (angle < 0.0 || angle > 45.0)
			{
				throw new ArgumentException("Preferred angle must be in the interval [0,45]");
			}
			preferredAngle = angle;
		}

		[SpecialName]
		public virtual double GetPreferredCurveLength()
		{
			return preferredCurveLength;
		}

		[SpecialName]
		public virtual void SetPreferredCurveLength(double length)
		{
			if (length < 0.0)
			{
				throw new ArgumentException($"Negative preferred curve length: {length}");
			}
			preferredCurveLength = length;
		}

		[SpecialName]
		public virtual double GetCircleDistance()
		{
			return circleDistance;
		}

		[SpecialName]
		public virtual void SetCircleDistance(double distance)
		{
			// Zero passes, and the message carries the rejected value.
			if (distance < 0.0)
			{
				throw new ArgumentException($"Circle distance must not be negative: {distance}");
			}
			circleDistance = distance;
		}

		[SpecialName]
		public virtual double GetSmoothness()
		{
			return smoothness;
		}

		[SpecialName]
		public virtual void SetSmoothness(double value)
		{
			// Inclusive on both ends, so 0 and 1 are valid and 1.01 is rejected.
			if (value < 0.0 || value > 1.0)
			{
				throw new ArgumentException("The smoothness must be between 0 and 1, both inclusive");
			}
			smoothness = value;
		}

		[SpecialName]
		public virtual bool Wj7u()
		{
			return enabled;
		}

		[SpecialName]
		public virtual void Rj73(bool value)
		{
			// The only setter with no check; any value is stored.
			enabled = value;
		}
	}
}
