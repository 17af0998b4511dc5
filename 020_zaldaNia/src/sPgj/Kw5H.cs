/*
 * A public interface of four void operations on an Ow4B, one of which also receives a list of
 * objects.
 */
namespace sPgj
{
	public interface Kw5H
	{
		void CS9z(Ow4B param0);

		void BSQW(Ow4B param0, System.Collections.Generic.IList<object> param1);

		void YS9h(Ow4B param0);

		void iS9Y(Ow4B param0);
	}
}
