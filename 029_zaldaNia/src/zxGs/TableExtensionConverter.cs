/*
 * Turns a JxJW table back into a TableExtension for markup output. B0yf accepts only JxJW values.
 * d0yd copies the insets, the columns from xx1c and the rows from Fx1P, and it also copies the row
 * and column defaults when the context flag under kxfZ.UxfH is true.
 */
namespace zxGs {
    using System;
    using zaldaNia.Markup.Common;
    using zaldaNia.Geometry;
    using System.Windows.Markup;
    internal class TableExtensionConverter : XxDK {
        public override bool B0yf(exai context, object value) {
            return value is JxJW;
        }

        public override MarkupExtension d0yd(exai context, object value) {
            JxJW table = value as JxJW;
            if (table == null) {
                throw new ArgumentException();
            }

            // Without the flag both defaults stay null, and TableExtension.ProvideValue then
            // leaves the table's own defaults in place.
            bool writeDefaults = context.i0Ln<bool>(kxfZ.UxfH);
            TableExtension extension = new TableExtension() {
                Insets = table.Insets,
                RowDefaults = writeDefaults ? table.v05V() : null,
                ColumnDefaults = writeDefaults ? table.F05e() : null
            };
            // Column and row objects are added by reference, so the extension shares them with the
            // table.
            foreach (kxHu column in table.xx1c) {
                extension.Columns.Add(column);
            }
            foreach (uxTH row in table.Fx1P) {
                extension.Rows.Add(row);
            }
            return extension;
        }
    }
}
