namespace sPgj
{
	/// <summary>
	/// A public interface returning object lists from an Ow4B or a QP7l, plus a QP7l member. gwrX
	/// extends it.
	/// </summary>
	public interface swrD
	{
		// Methods

		System.Collections.Generic.IList<object> z0cK(Ow4B param0);

		System.Collections.Generic.IList<object> f0c8(QP7l param0);

		// Properties

		[System.Runtime.CompilerServices.SpecialName]
		QP7l PSDr();
	}
}
