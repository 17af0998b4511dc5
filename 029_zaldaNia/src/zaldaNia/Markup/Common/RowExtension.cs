/*
 * Collects row settings from markup and turns them into a new Exp7 in ProvideValue. The result
 * gets the minimum size, insets, size, tag, style and labels set here, plus the nested rows in
 * their collection order. An optional YxaD service from the provider holds three StripeTypes
 * values. When the Row bit is set in one of them, the matching tag, style or labels of this
 * extension are skipped.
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
    using zaldaNia.Graph;
    using zaldaNia.Graph.Styles;
    using zxGs;

    [ContentProperty("Rows"),
     MarkupExtensionReturnType(typeof(Exp7)),
     GraphML(Name = "Row"), Obfuscation(Exclude = true, StripAfterObfuscation = false, ApplyToMembers = false)]
    public class RowExtension : MarkupExtension {
        private readonly IList<sxyv> labels = new List<sxyv>();
        private readonly ICollection<uxTH> rows = new List<uxTH>();
        private double minimumSize;
        private double size;
        private InsetsD insets;
        private object style;
        private object tag;

        /// <summary>
        /// Both start at -1, which matches the DefaultValue(-1d) attributes on the two properties.
        /// </summary>
        public RowExtension() {
            MinimumSize = -1d;
            Size = -1d;
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Content), GraphML(Name = "Rows")]
        public ICollection<uxTH> Rows {
            get {
                return this.rows;
            }
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false), DefaultValue(-1d),
         GraphML(Name = "MinimumSize")]
        public double MinimumSize {
            get {
                return this.minimumSize;
            }
            set {
                this.minimumSize = value;
            }
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false), DefaultValue(-1d),
         GraphML(Name = "Size")]
        public double Size {
            get {
                return this.size;
            }
            set {
                this.size = value;
            }
        }
        
        [Obfuscation(Exclude = true, StripAfterObfuscation = false), DefaultValue(typeof(InsetsD), "0"),
         GraphML(Name = "Insets")]
        public InsetsD Insets {
            get {
                return this.insets;
            }
            set {
                this.insets = value;
            }
        }

        [Obfuscation(Exclude = true, StripAfterObfuscation = false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content), GraphML(Name = "Labels")]
        public ICollection<sxyv> Labels {
            get {
                return this.labels;
            }
        }

        /// <summary>
        /// Untyped so that markup can supply either a kxly stripe style or an Fxkm node style.
        /// ProvideValue ignores null and any other type.
        /// </summary>
        [Obfuscation(Exclude = true, StripAfterObfuscation = false), GraphML(Name = "Style")]
        public object Style {
            get {
                return this.style;
            }
            set {
                this.style = value;
            }
        }

        [DefaultValue(null), Obfuscation(Exclude = true, StripAfterObfuscation = false),
                 GraphML(Name = "Tag")]
        public object Tag {
            get {
                return this.tag;
            }
            set {
                this.tag = value;
            }
        }

        /// <summary>
        /// Builds a fresh Exp7 on every call, so repeated calls never share a result object.
        /// </summary>
        public override object ProvideValue(IServiceProvider provider) {
            bool tableIsProposingStripeStyle = false;
            bool tableIsProposingTag = false;
            bool tableIsProposingLabels = false;
            // Without a YxaD service all three flags stay false, so the tag, style and labels
            // given here are all applied.
            if (provider.GetService(typeof(YxaD)) is YxaD context) {
                // Each flag is true only when the Row bit is set in the StripeTypes value stored
                // under its key. A value without that bit leaves this row's own setting in use.
                tableIsProposingStripeStyle = (context.C0y8<StripeTypes>(kxfZ.vxf9) & StripeTypes.Row) == StripeTypes.Row;
                tableIsProposingTag = (context.C0y8<StripeTypes>(kxfZ.mxf4) & StripeTypes.Row) == StripeTypes.Row;
                tableIsProposingLabels = (context.C0y8<StripeTypes>(kxfZ.zxfQ) & StripeTypes.Row) == StripeTypes.Row;
            }

            Exp7 result = new Exp7();
            result.MinimumSize = this.MinimumSize;
            ((zxHk)result).a(this.Insets);
            ((zxHk)result).a(this.Size);
            // When the context claims the tag, the result gets null instead of this.Tag.
            result.Tag = tableIsProposingTag ? null : this.Tag;
            

            if (!tableIsProposingStripeStyle) {
                zxGs.kxly stripeStyle = null;
                // A kxly style is used as is, and an Fxkm node style is wrapped in a
                // NodeStyleStripeStyleAdapter. Any other value leaves the result's style
                // untouched, because the setter below is skipped.
                kxly givenStripeStyle = this.Style as kxly;
                if (givenStripeStyle != null) {
                    stripeStyle = givenStripeStyle;
                } else {
                    Fxkm nodeStyle = this.Style as Fxkm;
                    if (nodeStyle != null) {
                        stripeStyle = new NodeStyleStripeStyleAdapter(nodeStyle);
                    }
                }
                if (stripeStyle != null) {
                    ((zxHk)result).a(stripeStyle);
                }
            }

            if (!tableIsProposingLabels) {
                foreach (sxyv label in this.Labels) {
                    // Each label's layout parameter, style, text, preferred size and tag are
                    // passed unchanged to the Bxks that PxaH.ixa1 returns for the result.
                    PxaH.ixa1<Bxks>(result).W05r(label.LayoutParameter, label.Style, label.Text, label.PreferredSize, label.Tag);
                }
            }

            // Child rows are added whatever the context flags say.
            foreach (uxTH row in this.Rows) {
                result.MxpU(row);
            }

            return result;
        }
    }
}
