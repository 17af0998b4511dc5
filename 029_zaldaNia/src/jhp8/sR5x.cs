/*
 * Pairs an item sequence with an optional handler, and in two methods passes the context, the
 * items and values fetched from the context for that handler to it.
 */
using System.Collections.Generic;

namespace jhp8
{
    internal class sR5x<TItem> : jRxf
    {
        public sR5x(IEnumerable<TItem> items, lR5o<TItem> handler)
        {
            this.items = items;
            this.handler = handler;
        }

        public void kYgO(CRxw<eRgm> context)
        {
            // With a null handler the call does nothing.
            if (this.handler != null)
            {
                this.handler.uRoV<eRgm>(context, this.items, context.a().yRg2<TItem>(this.handler), null);
            }
        }

        public void FYg1(CRxw<eRgm> context)
        {
            if (this.handler != null)
            {
                this.handler.gRoq<eRgm>(context, this.items, context.a().cRgb<TItem>(this.handler), context.a().GRgi<TItem>(this.handler));
            }
        }

        /// <summary>
        /// Unlike the handler, this is not readonly, so it can be replaced after construction.
        /// </summary>
        internal IEnumerable<TItem> items;

        internal readonly lR5o<TItem> handler;
    }
}
