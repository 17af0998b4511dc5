/*
 * Hit test that answers true when the location hits an item in the input mode's k0vv collection.
 * The item must also pass the mode's e check, offer an Fx5n, and have its own ix1k hit test report
 * a hit.
 */
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
    internal class SelectionHitTestable : ix1k
    {
        public bool IsHit(ex9E context, PointD location)
        {
            GraphEditorInputMode graphEditorInputMode = PxaH.TxaJ<GraphEditorInputMode>(context);
            // A missing input mode or a null k0vv collection means no hit.
            if (graphEditorInputMode != null && graphEditorInputMode.k0vv != null)
            {
                foreach (GxZi item in graphEditorInputMode.k0vv)
                {
                    // The item's own ix1k is looked up only after the Fx5n test passes, and a null
                    // ix1k is skipped rather than counted as a hit.
                    if (graphEditorInputMode.e(item) && item.Lookup(typeof(Fx5n)) is Fx5n)
                    {
                        ix1k hitTestable = (ix1k)item.Lookup(typeof(ix1k));
                        if (hitTestable != null && hitTestable.IsHit(context, location))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }
    }
}
