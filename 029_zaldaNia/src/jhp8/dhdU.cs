namespace jhp8
{
	/// <summary>
	/// Hides the read-only X and Y of VhBl with settable ones; both views refer to the same values.
	/// </summary>
	public interface dhdU : VhBl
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
