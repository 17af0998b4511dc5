/*
 * Holds three minimum segment lengths, each defaulting to 15 and kept non-negative by its setter,
 * and copies them through Clone.
 */
namespace qAP9
{
	public class SegmentLengthSettings
	{
		private double minimumFirstSegmentLength = 15d;
		private double minimumLastSegmentLength = 15d;
		private double minimumSegmentLength = 15d;
		public SegmentLengthSettings()
		{
		}
		public virtual double GetMinimumFirstSegmentLength()
		{
			return minimumFirstSegmentLength;
		}
		public virtual void SetMinimumFirstSegmentLength(double length)
		{
			// Zero is allowed; a negative value throws and leaves the old value in place.
			if (length < 0d)
			{
				throw new System.ArgumentException("Minimum first segment length must be non-negative: " + length);
			}
			minimumFirstSegmentLength = length;
		}
		public virtual double GetMinimumLastSegmentLength()
		{
			return minimumLastSegmentLength;
		}
		public virtual void SetMinimumLastSegmentLength(double length)
		{
			if (length < 0d)
			{
				throw new System.ArgumentException("Minimum last segment length must be non-negative: " + length);
			}
			minimumLastSegmentLength = length;
		}
		public virtual double GetMinimumSegmentLength()
		{
			return minimumSegmentLength;
		}
		public virtual void SetMinimumSegmentLength(double length)
		{
			if (length < 0d)
			{
				throw new System.ArgumentException("Minimum segment length must be non-negative: " + length);
			}
			minimumSegmentLength = length;
		}
		[NotNull]
		public virtual SegmentLengthSettings Clone()
		{
			// Copying through the setters gives an independent object whose values pass the same
			// checks, so later changes to the copy do not affect this one.
			SegmentLengthSettings copy = new SegmentLengthSettings();
			copy.SetMinimumFirstSegmentLength(GetMinimumFirstSegmentLength());
			copy.SetMinimumLastSegmentLength(GetMinimumLastSegmentLength());
			copy.SetMinimumSegmentLength(GetMinimumSegmentLength());
			return copy;
		}
	}
}
