/*
 * Lets the user drag a label to a new position. S0pb, registered through cga3 in the constructor,
 * hit-tests for a label at a location and looks up or builds a position handler for it, keeping
 * both in fields. i0HQ publishes them as ogaS and TSGx, and H0HN and k0H7 clear them after running
 * the base logic. Which labels can be hit depends on RSRh and on an optional predicate set through
 * nSG0.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using zaldaNia.Controls;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;
using zaldaNia.Graph;

namespace zxGs
{
    /// <summary>
    /// Input mode that moves labels by dragging them.
    /// </summary>
    public class iSRF : Bg8w
    {
        /// <summary>
        /// The handler and label found by the last successful S0pb are held here until i0HQ
        /// publishes them.
        /// </summary>
        private Fx5n hitHandler;
        private sxyv hitLabel;
        /// <summary>
        /// When false, only a single selected label can be hit.
        /// </summary>
        private bool allLabelsHittable;

        public iSRF()
        {
            ogaS = null;
            // S0pb becomes the test that decides whether a drag may start at a given location.
            cga3 = Vxka.Create(new Txk8(S0pb));
            Visualization = zaldaNia.Controls.Input.Visualization.Dummy;
        }

        public bool RSRh()
        {
            return allLabelsHittable;
        }

        public void LSRY(bool a)
        {
            allLabelsHittable = @a;
        }

        protected virtual bool S0pb([NotNull] ex9E context, PointD location)
        {
            // hitHandler is cleared first, so a failed test leaves no handler from an earlier one;
            // hitLabel is only replaced on success.
            hitHandler = null;
            var label = u0pR(context, location);
            if (label != null)
            {
                hitHandler = h0pG(label);
                if (hitHandler != null)
                {
                    hitLabel = label;
                    return true;
                }
            }
            return false;
        }

        [CanBeNull]
        protected virtual sxyv u0pR([NotNull] ex9E context, PointD location)
        {
            // With all labels hittable, the first hit-tested label accepted by W07A is returned.
            // If context has no G3Gs<sxyv>, the result is null and the selection is not consulted.
            if (RSRh())
            {
                var hitTester = context.Lookup(typeof(G3Gs<sxyv>)) as G3Gs<sxyv>;
                if (hitTester != null)
                {
                    foreach (var candidate in hitTester.d0Ox(context, location))
                    {
                        if (W07A(context, candidate))
                        {
                            return candidate;
                        }
                    }
                }
                return null;
            }

            // Otherwise only the selected label is considered.
            var view = QSGV;
            // Otherwise exactly one label must be selected, pass W07A and be hit at location by
            // its style renderer's hit-testable; with zero or several selected labels, nothing is
            // hit.
            if (view != null && view.SelectedLabels.Count == 1)
            {
                var label = view.SelectedLabels.First();
                if (W07A(context, label))
                {
                    var style = label.Style;
                    if (style.Renderer.GetHitTestable(label, style).IsHit(context, location))
                    {
                        return label;
                    }
                }
            }

            return null;
        }

        protected virtual bool W07A([NotNull] ex9E context, [NotNull] sxyv label)
        {
            // Without a predicate from nSG0, every label is accepted.
            if(uSGS() == null)
                return true;
            
            return uSGS()(label);
        }

        [NotNull]
        protected virtual Fx5n h0pG([NotNull] sxyv label)
        {
            // A handler found through the label's lookup wins. Otherwise a LabelPositionHandler is
            // created using BSGW as hSaC and this mode's Visualization, so this class never
            // returns null and the null check in S0pb only matters for overrides.
            var handler = label.Lookup(typeof(Fx5n)) as Fx5n;

            if (handler == null)
            {
                // no handler provided via lookup: use a default handler for the label
                handler = new LabelPositionHandler(label)
                {
                    hSaC = BSGW,
                    Visualization = Visualization,
                };
            }

            return handler;
        }

        protected override void i0HQ([NotNull] vx7n context)
        {
            // These are set before the base call, so they are already in place while it runs.
            ogaS = hitHandler;
            TSGx = hitLabel;
            base.i0HQ(context);
        }

        protected override void H0HN(vx7n context)
        {
            // They are cleared only after the base logic; hitHandler stays until the next S0pb
            // resets it.
            base.H0HN(context);
            ogaS = null;
            TSGx = null;
            hitLabel = null;
        }

        protected override void k0H7(vx7n context)
        {
            base.k0H7(context);
            ogaS = null;
            TSGx = null;
            hitLabel = null;
        }

        [DefaultValue(true)]
        public bool BSGW
        {
            get;
            set;
        } = true;

        [DefaultValue(zaldaNia.Controls.Input.Visualization.Dummy)]
        public zaldaNia.Controls.Input.Visualization Visualization
        {
            get; set;
        }

        internal override NxC9 o0kQ()
        {
            return i3Aa.P3Ad(egaj, g0lH);
        }

        /// <summary>
        /// Returns the currently hit label or <see langword="null" />.
        /// </summary>
        [CanBeNull]
        public sxyv TSGx
        {
            get; private set;
        }

        /// <summary>
        /// Returns the associated selection, which contains the selected labels.
        /// </summary>
        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public U3Bf QSGV => g0lH == null ? null : Xx6i.fx6J(g0lH);


        /// <summary>
        /// Returns the associated graph.
        /// </summary>
        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ox6I Graph => g0lH == null ? null : Xx6i.hx62(g0lH);

        private System.Predicate<sxyv> labelPredicate;

        internal System.Predicate<sxyv>uSGS()
        {
            return labelPredicate;
        }

        internal void nSG0(System.Predicate<sxyv> a)
        {
            labelPredicate = a;
        }
    }
}
