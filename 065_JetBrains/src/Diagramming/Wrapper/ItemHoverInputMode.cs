/*
 * Tracks which graph item lies under the mouse and raises ItemHover with the new and previous
 * items whenever that changes. Install needs the canvas to be a GraphControl and hooks mouse
 * moves; Uninstall unhooks them.
 */
using zaldaNia.Canvas;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.jalsaTro.UI;
using zaldaNia.jalsaTro.UI.Model;

namespace JetBrains.Diagramming.Wrapper
{
    public class ItemHoverInputMode : AbstractConcurrentInputMode
    {
        public event MouseHoverEvent ItemHover;

        // The item currently being hovered
        IModelItem hoverItem;
        // The active GraphControl
        GraphControl graphControl;

        public ItemHoverInputMode()
        {
            // By default nodes, edges, labels, ports and bends can all be hovered.
            HoverItems = GraphItemTypes.Node | GraphItemTypes.Edge | GraphItemTypes.Label | GraphItemTypes.Port | GraphItemTypes.Bend;
        }

        public GraphItemTypes HoverItems { get; set; }

        public override void Install(IInputModeContext context)
        {
            base.Install(context);
            // Any canvas that is not a GraphControl makes installation throw.
            if (Canvas is GraphControl)
                graphControl = (GraphControl)Canvas;
            else
                throw new System.Exception("Canvas is not a GraphControl!");

            Canvas.Mouse2DMoved += OnMouseMove;
        }

        public override void Uninstall(IInputModeContext context)
        {
            Canvas.Mouse2DMoved -= OnMouseMove;
            base.Uninstall(context);
        }

        void OnMouseMove(object sender, Mouse2DEventArgs me)
        {
            // With any button pressed the hover ends: listeners get (null, old item) once, then
            // nothing until the buttons are released.
            if (me.ButtonPressedState != MouseButtons.None)
            {
                // Nothing in dragging mode.
                if (hoverItem != null)
                {
                    OnMouseHover(null, hoverItem);
                    hoverItem = null;
                }
                return;
            }
            // The first hit whose type is in HoverItems wins, in the order EnumerateHits yields
            // them; the loop stops once one is found.
            var enumerator = graphControl.GraphModelManager.EnumerateHits(me.Location);
            IModelItem newItem = null;
            while (enumerator.MoveNext() && newItem == null)
            {
                IModelItem candidate = enumerator.Current;
                if (GraphItemType.Is(HoverItems, candidate))
                    newItem = candidate;
            }
            // Events fire only on change; moving from node A onto empty canvas raises (null, A).
            if (hoverItem != newItem)
            {
                OnMouseHover(newItem, hoverItem);
                hoverItem = newItem;
            }
        }

        void OnMouseHover(IModelItem modelItem, IModelItem oldItem)
        {
            if (ItemHover != null)
            {
                ItemHover(this, new MouseHoverEventArgs(modelItem, oldItem));
            }
        }
    }

    /// <summary>
    /// Item is null when nothing is hovered now, OldItem when nothing was hovered before.
    /// </summary>
    public class MouseHoverEventArgs: System.EventArgs
    {
        public MouseHoverEventArgs(IModelItem modelItem, IModelItem oldItem)
        {
            Item = modelItem;
            OldItem = oldItem;
        }

        [zaldaNia.Support.Annotations.CanBeNull]
        public IModelItem Item { get; private set; }

        [zaldaNia.Support.Annotations.CanBeNull]
        public IModelItem OldItem { get; private set; }
    }
}
