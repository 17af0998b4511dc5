/*
 * Default edge hooks: D0Cj ignores its arguments and returns factory.e0CL(), while U0C8 and X0Ca
 * do nothing unless overridden.
 */
namespace zxGs
{
	public class mVDp : M3PD
	{
		public virtual txO9 D0Cj(i3Pm factory, o3Ps foldingView, txO9 masterEdge, zaldaNia.Graph.INode localSource, bool sourceIsLocal, zaldaNia.Graph.INode localTarget, bool targetIsLocal)
		{
			return factory.e0CL();
		}

		public virtual void U0C8(M3Pn context, o3Ps foldingView, txO9 masterEdge, System.Collections.Generic.IList<txO9> edges)
		{
		}

		public virtual void X0Ca(M3Pn context, o3Ps foldingView, txO9 masterEdge, System.Collections.Generic.IList<txO9> edges)
		{
		}
	}
}
