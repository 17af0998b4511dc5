namespace jhp8
{
	/// <summary>
	/// Adds settable Width and Height to ISize.
	/// </summary>
	public interface IMutableSize : ISize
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
