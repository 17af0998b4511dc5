/*
 * Supplies an edge by reusing one the factory already has and creating a new one only when it has
 * none. The constructor sets QVpm and SVpt to FreeNodePortLocationModel.NodeCenterAnchored and
 * passes true to the base JVXL.
 */
using zaldaNia.Graph.PortLocationModels;
using System.Runtime.CompilerServices;

namespace zxGs
{
	public class SVDX : vVpC
	{
		private bool queryFlag;

		public bool bVDD()
		{
			return this.queryFlag;
		}

		public void fVDm(bool value)
		{
			this.queryFlag = value;
		}

		public SVDX()
		{
			this.QVpm = FreeNodePortLocationModel.NodeCenterAnchored;
			this.SVpt = FreeNodePortLocationModel.NodeCenterAnchored;
			base.JVXL(true);
		}

		/// <summary>
		/// Only the first item of J0Cy's sequence for the current flag is used, and it is passed
		/// through F0Cd. An empty sequence falls back to J0JB.
		/// </summary>
		public override txO9 D0Cj(i3Pm factory, o3Ps foldingView, txO9 masterEdge, zaldaNia.Graph.INode localSource, bool sourceIsLocal, zaldaNia.Graph.INode localTarget, bool targetIsLocal)
		{
			System.Collections.Generic.IEnumerator<txO9> enumerator = factory.J0Cy(this.bVDD()).GetEnumerator();
			if (enumerator.MoveNext())
			{
				txO9 existingEdge = enumerator.Current;
				return factory.F0Cd(existingEdge);
			}
			return this.J0JB(factory, foldingView, masterEdge, localSource, sourceIsLocal, localTarget, targetIsLocal);
		}

		[Fxfb]
		protected virtual txO9 J0JB([Fxfb] i3Pm factory, [Fxfb] o3Ps foldingView, [Fxfb] txO9 masterEdge, [Fxfb] zaldaNia.Graph.INode viewSourceNode, bool sourceIsLocal, [Fxfb] zaldaNia.Graph.INode targetSourceNode, bool targetIsLocal)
		{
			return factory.G0Cf(null, null);
		}
	}
}
