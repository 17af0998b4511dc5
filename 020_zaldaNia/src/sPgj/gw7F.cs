namespace sPgj
{
	/// <summary>
	/// One method returning an XcX5 from a bchJ, an OPGL and a YcTn.
	/// </summary>
	public interface gw7F
	{
		// Methods
		[GxGX]
		XcX5 oS4B([GxGX] bchJ graph, [GxGX] OPGL groupNode, [GxGX] YcTn children);
	}
}
