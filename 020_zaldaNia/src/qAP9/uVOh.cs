/*
 * Wraps a single dVmE created in the constructor, forwarding each of the four calls to it and
 * returning its results unchanged.
 */
namespace qAP9
{
	using Graph = zaldaNia.Algorithms.Graph;
	internal class uVOh
	{
		internal dVmE mVOR;


		public uVOh()
		{
			mVOR = new dVmE();
		}

		public virtual bool a(Graph graph)
		{
			return mVOR.Ojo9(graph);
		}

		public virtual bool a(XV3n structure)
		{
			return mVOR.qjoU(structure);
		}

		public virtual Phhn a()
		{
			return mVOR.h();
		}

		public virtual bool b(XV3n structure)
		{
			return mVOR.c(structure);
		}
	}
}
