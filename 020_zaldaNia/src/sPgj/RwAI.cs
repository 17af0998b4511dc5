namespace sPgj
{
	/// <summary>
	/// One void method taking a bchJ, a WExN and two rEx2 values.
	/// </summary>
	public interface RwAI
	{
		// Methods
		void E0Mh(bchJ param0, WExN param1, rEx2 param2, rEx2 param3);
	}
}
