/*
 * Builds a JxJW table from markup. ProvideValue creates the table, combines Insets with
 * RelativeLocation, applies optional row and column defaults, and then recreates the column and
 * row trees under the table's two root items. CreateColumns and CreateRows walk their trees depth
 * first. They fill a negative minimum size or size from the table's current defaults and pass each
 * item's position among its siblings as its index. Each item's children are created before
 * AddLabels copies its labels. AddLabels replaces an unspecified style, an unspecified layout
 * parameter or an empty preferred size with values that Txky computes for the new item.
 */
namespace zaldaNia.Markup.Common {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Markup;
    using System.Xml.Serialization;
    using zaldaNia.Geometry;
    using zaldaNia.GraphML;
    using zxGs;
    using zaldaNia.Graph;
    using zaldaNia.Graph.Styles;

    [GraphML(Name = "Table"), Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false),
     MarkupExtensionReturnType(typeof(JxJW))]
    public class TableExtension : MarkupExtension {
        private readonly ICollection<uxTH> rows = new List<uxTH>();
        private readonly ICollection<kxHu> columns = new List<kxHu>();
        private InsetsD insets;
        /// <summary>
        /// Starts at PointD.Origin, which matches its DefaultValue of "0,0".
        /// </summary>
        private PointD relativeLocation = PointD.Origin;
        /// <summary>
        /// Null means the table keeps its own row defaults, because ProvideValue applies only a
        /// non-null value.
        /// </summary>
        private txXO rowDefaults;
        private txXO columnDefaults;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Obfuscation(Exclude = true, StripAfterObfuscation = false), GraphML(Name = "Rows")]
        public ICollection<uxTH> Rows {
            get {
                return this.rows;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content), Obfuscation(Exclude = true, StripAfterObfuscation = false), GraphML(Name = "Columns")]
        public ICollection<kxHu> Columns {
            get {
                return this.columns;
            }
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false), DefaultValue(typeof(InsetsD), "0"), GraphML(Name = "Insets")]
        public InsetsD Insets {
            get {
                return this.insets;
            }
            set {
                this.insets = value;
            }
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false), DefaultValue(typeof(PointD), "0,0"),
         GraphML(Name = "RelativeLocation")]
        public PointD RelativeLocation {
            get {
                return this.relativeLocation;
            }
            set {
                this.relativeLocation = value;
            }
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false), DefaultValue(null), GraphML(Name = "RowDefaults")]
        public txXO RowDefaults {
            get {
                return this.rowDefaults;
            }
            set {
                this.rowDefaults = value;
            }
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false), DefaultValue(null), GraphML(Name = "ColumnDefaults")]
        public txXO ColumnDefaults {
            get {
                return this.columnDefaults;
            }
            set {
                this.columnDefaults = value;
            }
        }

        public override object ProvideValue(IServiceProvider provider) {
            JxJW newTable = new JxJW();
            var tableInsets = this.Insets;
            // RelativeLocation's X and Y fill the first two parts of an InsetsD whose other two
            // parts are zero, and bxlM combines that with Insets. For example, location (5, 10)
            // becomes InsetsD(5, 10, 0, 0).
            newTable.Insets = tableInsets.bxlM(new InsetsD(this.RelativeLocation.X, this.RelativeLocation.Y, 0, 0));
            JxJW table = newTable;
            // Defaults are applied before any row or column is created, because CreateColumns and
            // CreateRows read them through F05e and v05V to fill unset sizes.
            if (this.RowDefaults != null) {
                table.z05g(this.RowDefaults);
            }

            if (this.ColumnDefaults != null) {
                table.C05M(this.ColumnDefaults);
            }

            // W05a and C05j supply the parents for the top-level columns and rows. Columns are
            // built before rows.
            this.CreateColumns(table, table.W05a(), this.Columns);
            this.CreateRows(table, table.C05j(), this.Rows);
            return table;
        }

        /// <summary>
        /// The index counts siblings at this level only and restarts at zero for every child list,
        /// so each column receives its position under its own parent.
        /// </summary>
        private void CreateColumns(JxJW table, kxHu parent, IEnumerable<kxHu> columnsToCreate) {
            int index = 0;
            foreach (kxHu column in columnsToCreate) {
                txXO defaults = table.F05e();
                // A negative value means unset and falls back to the default, while zero counts as
                // set. For example, xSnA -1 with a default MinimumSize of 20 gives 20, but xSnA 0
                // stays 0.
                double minWidth = column.xSnA >= 0.0 ? column.xSnA : defaults.MinimumSize;
                double width = column.HSNJ >= 0.0 ? column.HSNJ : defaults.Size;
                kxly style = column.Style;
                kxHu created = table.I0o1(parent, (double?)width, (double?)minWidth, (InsetsD?)column.Insets, style, column.Tag, (int?)(index++));
                // The whole subtree under the new column is created before that column's own
                // labels are added.
                this.CreateColumns(table, created, column.F0ov);
                this.AddLabels(table, column, created);
            }
        }

        /// <summary>
        /// Copies every label from a source column or row onto its newly created counterpart,
        /// resolving placeholders against the table and the target.
        /// </summary>
        private void AddLabels(JxJW table, MxHz source, MxHz target) {
            foreach (sxyv label in source.Labels) {
                // A reference match with the UnspecifiedLabelStyle singletons marks a style or
                // layout parameter that was left open, and Txky then supplies one for this target.
                WxZ6 style = !object.ReferenceEquals(label.Style, UnspecifiedLabelStyle.Instance) ? label.Style : Txky.UxkZ(table, target);
                Tx8L layoutParameter = !object.ReferenceEquals(label.LayoutParameter, UnspecifiedLabelStyle.UnspecifiedParameter) ? label.LayoutParameter : Txky.cxkl(table, target);
                // The size is measured only when it equals SizeD.Empty, using the style and
                // parameter already resolved above, so those two must be computed first.
                SizeD preferredSize = label.PreferredSize == SizeD.Empty ? Txky.dxkr(table, target, style, layoutParameter, label.Text, label.Tag) : label.PreferredSize;
                table.AddLabel(target, label.Text, layoutParameter, style, (SizeD?)preferredSize, label.Tag);
            }
        }

        /// <summary>
        /// Mirrors CreateColumns for rows, reading defaults from v05V and creating each row through
        /// O0oJ.
        /// </summary>
        private void CreateRows(JxJW table, uxTH parent, IEnumerable<uxTH> rowsToCreate) {
            int index = 0;
            foreach (uxTH row in rowsToCreate) {
                txXO defaults = table.v05V();
                double minHeight = row.xSnA >= 0.0 ? row.xSnA : defaults.MinimumSize;
                double height = row.HSNJ >= 0.0 ? row.HSNJ : defaults.Size;
                kxly style = row.Style;
                uxTH created = table.O0oJ(parent, (double?)height, (double?)minHeight, (InsetsD?)row.Insets, style, row.Tag, (int?)(index++));
                this.CreateRows(table, created, row.g05F);
                this.AddLabels(table, row, created);
            }
        }
    }
}
