namespace jhp8
{
	/// <summary>
	/// Hides the read-only X and Y of IPoint with settable ones; both views refer to the same values.
	/// </summary>
	public interface IMutablePoint : IPoint
	{
		new double X
		{
			get;
			set;
		}

		new double Y
		{
			get;
			set;
		}
	}
}
