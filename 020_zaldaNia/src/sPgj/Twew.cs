namespace sPgj
{
	/// <summary>
	/// An sbyte enum with Top 1 and Corner 2, so the default of 0 matches neither.
	/// </summary>
	public enum Twew : sbyte
	{
		Top = 1,
		Corner = 2
	}
}
