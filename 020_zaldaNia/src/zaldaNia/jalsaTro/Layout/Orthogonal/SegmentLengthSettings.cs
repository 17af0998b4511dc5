namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	/// <summary>
	/// Settings that determine the minimum lengths of the segments of an orthogonal edge.
	/// </summary>
	public class SegmentLengthSettings
	{
		/// <summary>
		/// All three minimums start at 15, so a new or freshly created instance keeps every segment
		/// at least 15 long until changed.
		/// </summary>
		double minFirstSegmentLength = 15;
		double minLastSegmentLength = 15;
		double minSegmentLength = 15;

		/// <summary>
		/// Creates a SegmentLengthSettings instance.
		/// </summary>
		public SegmentLengthSettings()
		{
		}
		
		/// <summary>
		/// Gets / sets the minimum length of the first segment of an edge.
		/// </summary>
		public virtual double MinimumFirstSegmentLength
		{
			get{ return minFirstSegmentLength; }
			set { minFirstSegmentLength = value; }
		}

		/// <summary>
		/// Gets / sets the minimum length of the last segment of an edge.
		/// </summary>
		public virtual double MinimumLastSegmentLength
		{
			get{ return minLastSegmentLength; }
			set { minLastSegmentLength = value; }
		}

		/// <summary>
		/// Gets / sets the minimum length of all segments of an edge except for the first and last segment.
		/// </summary>
		public virtual double MinimumSegmentLength
		{
			get { return minSegmentLength; }
			set { minSegmentLength = value; }
		}

		/// <summary>
		/// Returns a copy of this instance.
		/// </summary>
		public virtual SegmentLengthSettings Clone()
		{
			// Copies through the virtual properties, so a subclass override of a getter decides
			// the copied values; the result is always a plain SegmentLengthSettings, never a
			// subclass.
			SegmentLengthSettings o = new SegmentLengthSettings();
            o.MinimumFirstSegmentLength = MinimumFirstSegmentLength;
            o.MinimumLastSegmentLength = MinimumLastSegmentLength;
            o.MinimumSegmentLength = MinimumSegmentLength;
			return o;
		}

	}
}
