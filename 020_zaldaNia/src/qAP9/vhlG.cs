namespace qAP9
{
	public enum vhlG : sbyte
	{
		None
	}
}
