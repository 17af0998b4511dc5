/*
 * Pairs an item sequence with a handler and passes both, together with values the context looks up
 * for that handler, to one of the handler's two methods.
 */
using System.Collections.Generic;
using zaldaNia.Canvas;
using zxs5;
namespace zxGs
{
	internal class N3NI<TItem> : O37h
	{
		internal IEnumerable<TItem> items;

		internal readonly E3Nv<TItem> handler;

		public N3NI(IEnumerable<TItem> items, E3Nv<TItem> handler)
		{
			this.items = items;
			this.handler = handler;
		}

		public void B0U8(J37Y<f3Uj> context)
		{
			// With a null handler both methods do nothing, and the context is never queried.
			if (handler != null)
			{
				handler.A3Ix<f3Uj>(context, items, context.a().f3U4<TItem>(handler), null);
			}
		}

		public void x0Ua(J37Y<f3Uj> context)
		{
			if (handler != null)
			{
				handler.p3I3<f3Uj>(context, items, context.a().H3U9<TItem>(handler), context.a().V3UQ<TItem>(handler));
			}
		}
	}
}
