/*
 * Answers type queries for a table column. Visual, bounds and rectangle-setter requests each get a
 * new object bound to the column, and any other type goes on to lastLookup. Resizing through the
 * setter changes only the column's width in its table.
 */
using System;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Drawing;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model {

    /// <summary>
    /// An <see cref="ILookupSource"/> for columns to allow for column-specific customizations to be queried.
    /// </summary>
    public class ColumnLookup : ItemModel<IColumn> {
        public ColumnLookup() { }
        public ColumnLookup(IColumn stripe) : base(stripe) { }

        #region Overrides of ItemModel<IColumn>

        /// <inheritdoc />
        protected override object Lookup(IColumn column, Type type, ILookupSource nextLookup,
                                         ILookupSource lastLookup) {
            if (type == typeof(IVisualCreatorProvider)) {
                return new TableColumn.VisualProvider(column);
            }
            if (type == typeof(IBoundsProvider)) {
                return new TableColumn.BoundsProvider(column);
            }
            if (type == typeof(IRectangleSetter)) {
                return new ColumnSizeSetter(column);
            }
            // Unmatched types are delegated, so a null result here means lastLookup had no answer.
            return lastLookup.Lookup(type);
        }


        /// <summary>
        /// An <see cref="IRectangleSetter"/> that applies the width to the column's <see cref="IColumn.Table"/>.
        /// </summary>
        private class ColumnSizeSetter : IRectangleSetter {
            readonly IStripe stripe;
            readonly ITable table;

            public ColumnSizeSetter(IColumn column)
            {
                this.stripe = column;
                // Table is read once, so the setter acts on the column's table at lookup time. A
                // null table makes SetBounds do nothing.
                this.table = column.Table;
            }

            /// <summary>
            /// Only w is used: SetBounds(10, 20, 150, 40) sets the column size to 150.
            /// </summary>
            public void SetBounds(double x, double y, double w, double h) {
                if (this.table != null) {
                    table.SetSize(this.stripe, w);
                }
            }
        }

        #endregion
    }
}
