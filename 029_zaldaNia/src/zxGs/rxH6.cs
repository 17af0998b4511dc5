/*
 * Models a node in a tree that keeps its parent and an ordered child list, places itself inside
 * its parent during layout, and answers Lookup requests with helper objects for bounds and hit
 * testing. The add, remove and insert methods keep the parent link and the list in step, and Clone
 * rebuilds the child list under the copy. Layout places the node after the siblings that come
 * before it in the parent's F0ov sequence.
 */
using System;
using System.Windows;
using zaldaNia.Geometry;
using zaldaNia.Graph;
using zaldaNia.Graph.Styles;
namespace zxGs
{
    [System.ComponentModel.TypeConverter(typeof(vxDG))]
    internal class rxH6 : zxHk, kxHu, MxHz, zxZu, GxZi, VxaX, Mxyi, JxJW.Ox17
    {
        private System.Collections.Generic.IList<kxHu> children = new System.Collections.Generic.List<kxHu>();
        private kxHu parent;

        public kxHu bSlv() {
            return parent;
        }

        internal void a(kxHu value) {
            parent = value;
        }

        public System.Collections.Generic.IEnumerable<kxHu> FSl2() {
            return children;
        }

        /// <summary>
        /// The parent link is set before the child is added. The cast means a child that is not an
        /// rxH6 throws InvalidCastException before the list changes.
        /// </summary>
        internal void ixHv(kxHu child) {
            ((rxH6) child).a(this);
            children.Add(child);
        }

        /// <summary>
        /// The parent link is cleared even when the child is not in the list.
        /// </summary>
        internal void gxH2(kxHu child) {
            ((rxH6) child).a((kxHu) null);
            children.Remove(child);
        }

        /// <summary>
        /// An index outside 0..Count makes Insert throw after the parent link has already been set.
        /// </summary>
        internal void lxHH(kxHu child, int index) {
            ((rxH6) child).a(this);
            children.Insert(index, child);
        }

        /// <summary>
        /// Without a parent the node is resized to empty. With a parent, the bounds and insets come
        /// from the SSl6() table when nx1A.kx1p holds for the parent, or else from the parent
        /// itself. If that table is null, the bounds stay empty and the insets stay zero.
        /// </summary>
        protected override void h0oi() {
            GxoV bounds = new SxoS(RectD.Empty);
            InsetsD insets = default(InsetsD);
            if (bSlv() != null) {
                if (nx1A.kx1p(bSlv())) {
                    if (SSl6() != null) {
                        WxkL table = SSl6();
                        bounds = table.Layout;
                        InsetsD padding = Txky.hxk1(table);
                        insets = new InsetsD(padding.Left, table.Insets.Top, padding.Right, table.Insets.Bottom);
                    }
                }
                else {
                    kxHu owner = bSlv();
                    bounds = owner.Layout;
                    insets = owner.Insets;
                }

                PointD location = mxor.Rxoi(bounds);
                location += new PointD(insets.Left, insets.Top);
                double width = nx1A.bxkR(this);
                // Each earlier sibling shifts x by its width. For example, if Rxoi gives (10, 20),
                // the insets are left 5 and top 3, and two earlier siblings are 40 and 60 wide,
                // this node lands at (115, 23). If the node is not found among the siblings,
                // nothing is moved or resized.
                foreach (var sibling in bSlv().F0ov) {
                    if (sibling == this) {
                        cxou.Jxoz(oxHY, location);
                        mxor.Resize(oxHY, new SizeD(width, bounds.Height - insets.VerticalInsets));
                        return;
                    }

                    location += new PointD(nx1A.bxkR(sibling), 0);
                }
            }
            else {
                mxor.Resize(oxHY, SizeD.Empty);
            }
        }
        
        /// <summary>
        /// A JxJW handler from SSl6() receives this node and the type. Without one, the node's own
        /// table in i05f answers.
        /// </summary>
        public override object Lookup(Type type) {
            JxJW handler = SSl6() as JxJW;
            if (handler == null) {
                return ((JxJW.Ox17) this).i05f(type);
            }

            return handler.F0oH(this, type);
        }

        /// <summary>
        /// The specific types are tested before IsInstanceOfType, so px12, Lx1I and Bxks requests
        /// get a new helper object on every call. Anything unmatched falls through to the base
        /// Lookup.
        /// </summary>
        object JxJW.Ox17.i05f(Type type) {
            if (type == typeof(px12)) {
                return new Dx1i(this);
            }

            if (type == typeof(Lx1I)) {
                return new Ax1U(this);
            }

            if (type == typeof(Fxkm)) {
                return get_Style();
            }

            if (type == typeof(Mxyi)) {
                return this;
            }

            if (type == typeof(mx2Q)) {
                return oxHA();
            }

            if (type == typeof(MxHz)) {
                return this;
            }

            if (type == typeof(Bxks)) {
                return new zxHk.WxkX(this);
            }

            if (type.IsInstanceOfType(this)) {
                return this;
            }

            return base.Lookup(type);
        }

        public override string ToString() {
            if (get_Labels().Count > 0) {
                return get_Labels()[0].Text;
            }

            RectD bounds = mxor.cxoI(get_Layout());
            return "IColumn [" + bounds.X + ", " + bounds.Y
                               + ", " + bounds.Width
                               + ", " + bounds.Height
                               + "]";
        }

        /// <summary>
        /// Passes JSlI() to the clone's a and VSli() to its b. It then gives the clone a new list,
        /// adding the result of a(MxHz) for each child through ixHv, so each added child's parent
        /// becomes the clone.
        /// </summary>
        public override object Clone() {
            rxH6 clone = (rxH6) base.Clone();
            ((zxHk) clone).a(JSlI());
            clone.b(VSli());
            clone.children = new System.Collections.Generic.List<kxHu>();
            foreach (kxHu child in FSl2()) {
                clone.ixHv((kxHu) a((MxHz) child));
            }

            return clone;
        }

        internal class Ax1U : Lx1I {
            private readonly kxHu column;

            public Ax1U(kxHu column) {
                this.column = column;
            }

            public RectD GetBounds(rxOl context) {
                return mxor.cxoI(column.Layout);
            }
        }

        internal sealed class Dx1i : px12 {
            private readonly kxHu column;

            public Dx1i(kxHu column) {
                this.column = column;
            }

            public ix1k n05d() {
                return new InsetHitTester(column, true);
            }

            public ix1k N05L() {
                return new InsetHitTester(column, false);
            }

            /// <summary>
            /// Tests the whole layout rectangle with zero tolerance, while the other testers use
            /// context.R0Zr.
            /// </summary>
            public ix1k r05y() {
                return Vxka.Create((ex9E context, PointD location) => IsInside(context, location));
            }

            public ix1k J05Z() {
                return new BorderHitTester(column, true);
            }

            public ix1k b05l() {
                return new BorderHitTester(column, false);
            }

            private bool IsInside(ex9E context, PointD location) {
                return mxor.cxoI(column.Layout).ExrU(location, 0);
            }

            private sealed class InsetHitTester : ix1k {
                private readonly kxHu column;
                private readonly bool top;

                public InsetHitTester(kxHu column, bool top) {
                    this.column = column;
                    this.top = top;
                }

                public bool IsHit(ex9E context, PointD location) {
                    var bounds = mxor.cxoI(column.Layout);
                    RectD area;
                    if (top) {
                        area = new RectD(bounds.TopLeft, new SizeD(bounds.Width, nx1A.LxkM(column).Top));
                    }
                    else {
                        // The bottom strip starts one inset height above the bottom-left corner
                        // and has that same height. With bounds from y 0 to 100 and a bottom inset
                        // of 10, it covers y 90 to 100.
                        area = new RectD(bounds.BottomLeft - new PointD(0, nx1A.LxkM(column).Bottom), new SizeD(bounds.Width, nx1A.LxkM(column).Bottom));
                    }

                    RectD hitArea = area;
                    return hitArea.ExrU(location, context.R0Zr);
                }
            }

            private sealed class BorderHitTester : ix1k {
                private readonly kxHu column;
                private readonly bool left;

                public BorderHitTester(kxHu column, bool left) {
                    this.column = column;
                    this.left = left;
                }

                /// <summary>
                /// Passes the right edge's endpoints to Txyd when left is false, and the left
                /// edge's otherwise, with context.R0Zr as the tolerance.
                /// </summary>
                public bool IsHit(ex9E context, PointD location) {
                    var bounds = mxor.cxoI(column.Layout);
                    if (!left) {
                        return location.Txyd(bounds.TopRight, bounds.BottomRight, context.R0Zr);
                    }

                    return location.Txyd(bounds.TopLeft, bounds.BottomLeft, context.R0Zr);
                }
            }
        }
    }
}
