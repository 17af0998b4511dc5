/*
 * Wraps a non-null graph. On each property access it looks up the graph's cxTC with PxaH.TxaJ and
 * wraps the result in a new helper object.
 */
using zaldaNia.Graph.Styles;

namespace zxGs
{
	public sealed class oVhM
	{
		[Fxfb]
		private readonly ox6I graph;

		public oVhM([Fxfb] ox6I graph)
		{
			if (graph == null)
			{
				throw new System.ArgumentNullException("graph");
			}
			this.graph = graph;
		}

		[Fxfb]
		public lVhy fVhb
		{
			get
			{
				// The looked-up decorator may be null, which lVhy accepts.
				return new lVhy(PxaH.TxaJ<cxTC>(this.graph));
			}
		}

		[Fxfb]
		public lVYV qVhG
		{
			get
			{
				return new lVYV(PxaH.TxaJ<cxTC>(this.graph));
			}
		}

		[Fxfb]
		public eVYA uVhj
		{
			get
			{
				return new eVYA(PxaH.TxaJ<cxTC>(this.graph));
			}
		}

		[Fxfb]
		public bVtK cVha
		{
			get
			{
				return new bVtK(PxaH.TxaJ<cxTC>(this.graph));
			}
		}

		[Fxfb]
		public NVtA wVhd
		{
			get
			{
				return new NVtA(PxaH.TxaJ<cxTC>(this.graph));
			}
		}
	}
}
