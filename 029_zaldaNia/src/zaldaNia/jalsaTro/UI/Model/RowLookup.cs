/*
 * Answers type queries for a table row. Visual, bounds and rectangle-setter requests each get a
 * new object bound to the row, and any other type goes on to lastLookup. Resizing through the
 * setter changes only the row's height in its table.
 */
using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model {

    /// <summary>
    /// An <see cref="zaldaNia.Support.ILookupSource"/> for rows to allow for row-specific customizations to be queried.
    /// </summary>
    public class RowLookup : ItemModel<IRow> {
        public RowLookup() { }
        public RowLookup(IRow stripe) : base(stripe) { }

        #region Overrides of ItemModel<IRow>

        /// <inheritdoc />
        protected override object Lookup(IRow row, Type type, ILookupSource nextLookup,
                                         ILookupSource lastLookup) {
            if (type == typeof(IVisualCreatorProvider)) {
                return new TableRow.VisualProvider(row);
            }
            if (type == typeof(IBoundsProvider)) {
                return new TableRow.BoundsProvider(row);
            }
            if (type == typeof(IRectangleSetter)) {
                return new RowSizeSetter(row);
            }
            // Unmatched types are delegated, so a null result here means lastLookup had no answer.
            return lastLookup.Lookup(type);
        }

        /// <summary>
        /// An <see cref="IRectangleSetter"/> that applies the height to the row's <see cref="IRow.Table"/>.
        /// </summary>
        private class RowSizeSetter : IRectangleSetter {
            readonly IStripe stripe;
            readonly ITable table;

            public RowSizeSetter(IRow row)
            {
                this.stripe = row;
                // Table is read once, so the setter acts on the row's table at lookup time. A null
                // table makes SetBounds do nothing.
                this.table = row.Table;
            }

            /// <summary>
            /// Only h is used: SetBounds(10, 20, 150, 40) sets the row size to 40.
            /// </summary>
            public void SetBounds(double x, double y, double w, double h) {
                if (this.table != null) {
                    table.SetSize(this.stripe, h);
                }
            }
        }

        #endregion
    }
}
