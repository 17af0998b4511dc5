namespace jhp8
{
	/// <summary>
	/// Adds settable Width and Height to shbR.
	/// </summary>
	public interface Why2 : shbR
	{
		double Width
		{
			get;
			set;
		}

		double Height
		{
			get;
			set;
		}
	}
}
