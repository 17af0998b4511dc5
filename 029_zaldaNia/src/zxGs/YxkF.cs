/*
 * A label object that keeps its text, style, layout parameter, owner, tag and preferred size in
 * fields, and refuses null for text, style and layout parameter. w05O recomputes the preferred
 * size from the renderer of whatever Style is set at call time.
 */
namespace zxGs {
    using zaldaNia.GraphML;
    using zaldaNia.Geometry;
    using zaldaNia.Graph;
    using zaldaNia.Graph.Styles;
    using System;

    [MarkupExtensionConverter(typeof(uxy6))]
    public class YxkF : sxyv, GxZi, VxaX, Mxyi {
        private WxZ6 XxAc;
        private Tx8L hxAw;
        private string vxAx;
        private zxZu kxA3;
        private SizeD vxAV;
        private object bxAg;
        private VxaX? KxAS;

        /// <summary>
        /// Owner may be null. Style starts as VoidLabelStyle.Instance and PreferredSize as 40 by 40
        /// until either is set or w05O recomputes the size.
        /// </summary>
        public YxkF([CanBeNull]zxZu owner, [Fxfb]string text, [Fxfb]Tx8L layoutParameter) {
            // JxAE is assigned first, wrapping a lookup from nxtG.UxuB.Lookup together with this
            // label.
            JxAE = new j3rh(new a3rF(nxtG.UxuB.Lookup), (object)this);
            LayoutParameter = layoutParameter;
            Text = text;
            Style = VoidLabelStyle.Instance;
            Owner = owner;
            PreferredSize = new(40, 40);
        }

        public Tx8L LayoutParameter {
            get => hxAw;
            set {
                if(value == null) {
                    throw new ArgumentNullException(nameof(value), "Value cannot be null!");
                }
                hxAw = value;
            }
        }
        public string Text {
            get => vxAx;
            set {
                if(value == null) {
                    throw new ArgumentNullException();
                }
                vxAx = value;
            }
        }
        public WxZ6 Style {
            get => XxAc;
            set {
                if(value == null) {
                    throw new ArgumentNullException();
                }
                XxAc = value;
            }
        }
        public zxZu Owner {
            get => kxA3;
            set => kxA3 = value;
        }
        public SizeD PreferredSize {
            get => vxAV;
            set => vxAV = value;
        }
        public object Tag {
            get => bxAg;
            set => bxAg = value;
        }
        public virtual void w05O() {
            PreferredSize = Style.Renderer.GetPreferredSize(this, Style);
        }
        [CanBeNull]
        public VxaX? JxAE { 
            get => KxAS; 
            set => KxAS = value; 
        }
    }
}
