namespace sPgj
{
	/// <summary>
	/// A public interface that reads an object, int, double or bool from an object argument. mEei
	/// extends it.
	/// </summary>
	public interface SP4V
	{
		// Methods
		[TxGp]
		object TSZU([GxGX] object dataHolder);

		int JSZN([GxGX] object dataHolder);

		double xSZI([GxGX] object dataHolder);

		bool DSZi([GxGX] object dataHolder);
	}
}
