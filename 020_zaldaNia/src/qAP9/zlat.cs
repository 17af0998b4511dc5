namespace qAP9
{
	public enum zlat : sbyte
	{
		Normal
	}
}
