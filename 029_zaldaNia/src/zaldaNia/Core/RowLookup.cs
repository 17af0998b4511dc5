using System;
using zaldaNia.Core.Stripes;

namespace zaldaNia.Core
{
    /// <summary>
    /// Answers lookup requests for a row. The row's style and the context of its style renderer
    /// are asked first, then the row's own helpers.
    /// </summary>
    internal class RowLookup : ItemLookupChainLink<IRow>
    {
        public RowLookup()
        {
        }

        public RowLookup(IRow row) : base(row)
        {
        }

        protected override object LookupForItem(IRow row, Type type, ILookup context, ILookup nextLookup)
        {
            // The style is returned before its renderer is asked, so a lookup for the style itself
            // never reaches the renderer context.
            if (type == typeof(IStripeStyle))
            {
                return row.Style;
            }
            IStripeStyle style = row.Style;
            // The renderer context is asked before the row helpers, so a style can replace the hit
            // test, input and size helpers for its rows.
            object result = style.Renderer.GetContext(row, style).Lookup(type);
            if (result != null)
            {
                return result;
            }
            if (type == typeof(IStripeInputVisualizationHelper))
            {
                return new StripeInputVisualizationHelper(row);
            }
            if (type == typeof(IStripeHitTestHelper))
            {
                return new StripeHitTestHelper(row);
            }
            if (type == typeof(IMutableSize))
            {
                return new StripeSize(row);
            }
            // Types not handled here fall through to the next link of the chain.
            return nextLookup.Lookup(type);
        }

        /// <summary>
        /// Exposes the size of a row. Setting the height resizes the row in its table.
        /// </summary>
        private class StripeSize : IMutableSize, ISize
        {
            private readonly IStripe stripe;
            private readonly ITable table;

            /// <summary>
            /// The table is taken once here; if the row is later moved to another table, this
            /// instance still resizes it in the first one.
            /// </summary>
            public StripeSize(IRow row)
            {
                stripe = row;
                table = row.Table;
            }

            public double Height
            {
                get { return stripe.Size; }
                set
                {
                    // A row without a table keeps its size; the new height is silently dropped.
                    if (table != null)
                    {
                        table.SetSize(stripe, value);
                    }
                }
            }

            public double Width
            {
                get { return stripe.Layout.Width; }
                // Width comes from the row layout and cannot be set through this object, so writes
                // are ignored.
                set { }
            }
        }
    }
}
