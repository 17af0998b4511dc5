namespace jhp8
{
	/// <summary>
	/// Read-only point; dhdU extends it with setters.
	/// </summary>
	public interface VhBl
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
