/*
 * Sets up a view-only input mode on top of zxGs.cV5r. The constructor limits selection and marquee
 * selection to nodes. Three overrides take the sub-modes built by the base methods d02e, p02B and
 * W02R and adjust them before returning them. SelectItem chooses between replacing the selection
 * and toggling a single item.
 */
using System.Reflection;
using zaldaNia.Graph;

namespace zaldaNia.Controls.Input
{
    /// <summary>
    ///   An input mode for viewing graphs that allows selecting nodes but no editing.
    /// </summary>
    [Obfuscation(StripAfterObfuscation = false, Exclude = true, ApplyToMembers = false)]
    public class GraphViewerInputMode : zxGs.cV5r
    {
        public GraphViewerInputMode()
        {
            // Both item-type settings are restricted to nodes, so no other graph item type is
            // offered for click or marquee selection.
            SelectableItems = GraphItemTypes.Node;
            MarqueeSelectableItems = GraphItemTypes.Node;
        }

        protected override MarqueeSelectionInputMode d02e()
        {
            MarqueeSelectionInputMode marqueeSelectionMode = base.d02e();
            marqueeSelectionMode.igtk(30);
            // The marquee mode is still built and configured but starts disabled.
            marqueeSelectionMode.Enabled = false;
            marqueeSelectionMode.PressedRecognizer = zxGs.Agmq.Hgm7(zxGs.UVdE.zVdf, zxGs.dgi9.VgiJ);
            return marqueeSelectionMode;
        }

        protected override LassoSelectionInputMode p02B()
        {
            LassoSelectionInputMode lassoSelectionMode = base.p02B();
            lassoSelectionMode.LghT(30);
            // The lasso gets the same Hgm7 recognizer arguments as the marquee, but they are
            // assigned to PrepareRecognizer rather than PressedRecognizer.
            lassoSelectionMode.PrepareRecognizer = zxGs.Agmq.Hgm7(zxGs.UVdE.zVdf, zxGs.dgi9.VgiJ);
            return lassoSelectionMode;
        }

        protected override zxGs.jV4z W02R()
        {
            zxGs.jV4z navigationMode = base.W02R();
            // Collapsing and expanding groups are both switched off in navigation, so viewing
            // cannot change a group's state.
            navigationMode.AllowCollapseGroup = false;
            navigationMode.AllowExpandGroup = false;
            return navigationMode;
        }

        internal override void SelectItem(zxGs.ex9E context, zxGs.GxZi item)
        {
            zxGs.U3Bf selection = k0vv;
            // If k0vv yields no selection object, the call does nothing.
            if (selection == null)
            {
                return;
            }

            CanvasControl canvas = context.Q0Zo;
            // A null canvas counts as no multi-selection gesture, so it takes the replace path
            // below.
            bool multiSelection = canvas != null && MultiSelectionRecognizer(canvas, canvas.FxIq);
            if (!multiSelection)
            {
                // Replace path: n02L and L02y receive the same R0vH(context) value and bracket
                // o02j and l028(item, true).
                n02L(R0vH(context));
                o02j();
                l028(item, true);
                L02y(R0vH(context));
                return;
            }

            // Toggle path: an already selected item gets false and an unselected one gets true, so
            // clicking a selected node with the gesture deselects it.
            l028(item, !selection.IsSelected(item));
        }
    }
}
