namespace sPgj
{
	/// <summary>
	/// A public interface extending swrD, whose f0c8 takes a qw4c and so overloads the swrD f0c8
	/// that takes a QP7l.
	/// </summary>
	public interface gwrX : swrD
	{
		void F0cb(System.Collections.Generic.IList<object> param0, QP7l param1);

		System.Collections.Generic.IList<object> F0cj(Ow4B param0);

		System.Collections.Generic.IList<object> f0c8(qw4c param0);
		void OSoj();
	}
}
