namespace sPgj
{
	/// <summary>
	/// One method mapping a kctG to a double.
	/// </summary>
	public interface SEt9
	{
		double MSZk([GxGX] kctG candidate);
	}
}
