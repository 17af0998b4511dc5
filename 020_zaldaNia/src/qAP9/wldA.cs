namespace qAP9
{
	public enum wldA : sbyte
	{
		None
	}
}
