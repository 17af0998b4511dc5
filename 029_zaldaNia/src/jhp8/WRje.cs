namespace jhp8
{
	/// <summary>
	/// Per-tag mapper and metadata storage keyed by an object tag.
	/// </summary>
	public interface WRje
	{
		/// <summary>
		/// Marked CanBeNull, so this may return null for a tag that has no mapper.
		/// </summary>
		[CanBeNull]
		jRO3<JuUe, BuU2> MYk4<JuUe, BuU2>([Lh03] object tag);

		void HYkQ<ruUb, zuUi>([Lh03] object tag, [Lh03] jRO3<ruUb, zuUi> mapper);

		void fYkz([Lh03] object tag);

		[CanBeNull]
		KROm bYcV([Lh03] object tag);

		void HYcq([Lh03] object tag, [Lh03] KROm metadata);
	}
}
