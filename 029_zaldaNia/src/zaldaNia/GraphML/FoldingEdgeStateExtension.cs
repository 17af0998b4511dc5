/*
 * Carries the folded view state of one edge (its style, labels, bends, tag and both ports) as a
 * markup extension whose properties are mapped by their GraphMLAttribute names. ProvideValue reads
 * four item-type masks from the YxaD context. When any of them selects edges, edge labels or
 * bends, it returns a fresh copy with the selected parts left out; otherwise it returns the
 * instance itself. G3Tu parses these objects per edge key and applies them to edges.
 */
namespace zaldaNia.GraphML {
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    [GraphMLAttribute(Name = "FoldingEdgeState")]
    public sealed class FoldingEdgeStateExtension : System.Windows.Markup.MarkupExtension {
        private zxGs.ExDs style;
        private readonly System.Collections.Generic.List<zxGs.sxyv> labels = new System.Collections.Generic.List<zxGs.sxyv>();
        private readonly System.Collections.Generic.List<zxGs.WxLX> bends = new System.Collections.Generic.List<zxGs.WxLX>();
        /// <summary>
        /// Starts at the AxyV.Exyg marker, which G3Tu treats as "no tag given", so an explicit null
        /// tag is still told apart from an absent one.
        /// </summary>
        private object tag = zxGs.AxyV.Exyg;
        private zxGs.YxZ2 sourcePort;
        private zxGs.YxZ2 targetPort;
        
        [GraphMLAttribute(Name = "Labels")]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public System.Collections.Generic.IList<zxGs.sxyv> Labels {
            get {
                return labels;
            }
        }
        
        [GraphMLAttribute(Name = "Style")]
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [System.ComponentModel.DefaultValueAttribute((string)null)]
        public zxGs.ExDs Style {
            get {
                return style;
            }
            set {
                style = value;
            }
        }
        
        [GraphMLAttribute(Name = "Bends")]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Content)]
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        public System.Collections.Generic.IList<zxGs.WxLX> Bends {
            get {
                return bends;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute((string)null)]
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [GraphMLAttribute(Name = "SourcePort")]
        public zxGs.YxZ2 SourcePort {
            get {
                return sourcePort;
            }
            set {
                sourcePort = value;
            }
        }
        
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [GraphMLAttribute(Name = "TargetPort")]
        [System.ComponentModel.DefaultValueAttribute((string)null)]
        public zxGs.YxZ2 TargetPort {
            get {
                return targetPort;
            }
            set {
                targetPort = value;
            }
        }
        
        [System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
        [System.ComponentModel.DefaultValueAttribute(typeof(zxGs.AxyV), "NotSet")]
        [GraphMLAttribute(Name = "Tag")]
        public object Tag {
            get {
                return tag;
            }
            set {
                tag = value;
            }
        }
        
        /// <summary>
        /// A flag is set when the mask read under its kxfZ key has every bit of the tested
        /// GraphItemTypes value: c for Edge under gxfr, d for EdgeLabel under Mxfo, e for Edge or
        /// Bend under Gxf5 or for Bend under Mxfo, and f for Edge under Vxfl. Without a YxaD
        /// service all four flags stay false.
        /// </summary>
        public override object ProvideValue(System.IServiceProvider a) {
            bool c = false;
            bool d = false;
            bool e = false;
            bool f = false;
            var context = a.GetService(typeof(zxGs.YxaD)) as zxGs.YxaD;
            
            if (context != null) {
                c = (context.C0y8<zaldaNia.Graph.GraphItemTypes>(zxGs.kxfZ.gxfr) & zaldaNia.Graph.GraphItemTypes.Edge) == zaldaNia.Graph.GraphItemTypes.Edge;
                d = (context.C0y8<zaldaNia.Graph.GraphItemTypes>(zxGs.kxfZ.Mxfo) & zaldaNia.Graph.GraphItemTypes.EdgeLabel) == zaldaNia.Graph.GraphItemTypes.EdgeLabel;
                e = (context.C0y8<zaldaNia.Graph.GraphItemTypes>(zxGs.kxfZ.Gxf5) & zaldaNia.Graph.GraphItemTypes.Edge) == zaldaNia.Graph.GraphItemTypes.Edge ||
                    (context.C0y8<zaldaNia.Graph.GraphItemTypes>(zxGs.kxfZ.Gxf5) & zaldaNia.Graph.GraphItemTypes.Bend) == zaldaNia.Graph.GraphItemTypes.Bend ||
                    (context.C0y8<zaldaNia.Graph.GraphItemTypes>(zxGs.kxfZ.Mxfo) & zaldaNia.Graph.GraphItemTypes.Bend) == zaldaNia.Graph.GraphItemTypes.Bend;
                f = (context.C0y8<zaldaNia.Graph.GraphItemTypes>(zxGs.kxfZ.Vxfl) & zaldaNia.Graph.GraphItemTypes.Edge) == zaldaNia.Graph.GraphItemTypes.Edge;
            }
            
            // The copy always keeps both ports and takes each other part only when its flag is
            // clear; for example, with only d set the result has the bends, style and tag but an
            // empty label list.
            if (d || c || e || f) {
                var extension = new FoldingEdgeStateExtension();
                extension.SourcePort = SourcePort;
                extension.TargetPort = TargetPort;
                if (!e) {
                    extension.bends.AddRange(Bends);
                }
                if (!c) {
                    extension.Style = Style;
                }
                if (!d) {
                    extension.labels.AddRange(Labels);
                }
                if (!f) {
                    extension.Tag = Tag;
                }
                return extension;
            }
            // With no flag set, the same instance is handed back, not a copy.
            return this;
        }
    }
}
