namespace jhp8
{
	/// <summary>
	/// Read-only point; IMutablePoint extends it with setters.
	/// </summary>
	public interface IPoint
	{
		double X
		{
			get;
		}

		double Y
		{
			get;
		}
	}
}
