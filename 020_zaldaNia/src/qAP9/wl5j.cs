namespace qAP9
{
	public enum wl5j : sbyte
	{
		None
	}
}
