namespace sPgj
{
	/// <summary>
	/// A public interface with a Size count, an int-taking MExp lookup, removal by index, and a
	/// method returning an rEx2.
	/// </summary>
	public interface rEx2
	{
		int Size();
		MExp JSNP(int param0);
		MExp ISNE(AwXb param0, int param1);
		void Remove(int index);
		rEx2 ySNW();
	}
}
