namespace sPgj
{
	/// <summary>
	/// Declares one method that takes a BEmg.iEmS value.
	/// </summary>
	internal interface hEmV
	{
		void a(BEmg.iEmS callback);
	}
}
