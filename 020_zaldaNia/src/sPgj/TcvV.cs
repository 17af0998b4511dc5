namespace sPgj
{
	/// <summary>
	/// A public interface extending QE0F with two parameterless void operations.
	/// </summary>
	public interface TcvV : QE0F
	{
		void hSA1();

		void eSAk();
	}
}
