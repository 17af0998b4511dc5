/*
 * Hit test that answers true when some item enumerated at the location passes the
 * GraphEditorInputMode's n3aa check and offers an Fx5n through its lookup.
 */
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
    internal class MovableItemHitTestable : ix1k
    {
        public bool IsHit(ex9E context, PointD location)
        {
            GraphEditorInputMode graphEditorInputMode = PxaH.TxaJ<GraphEditorInputMode>(context);
            G3Gs<GxZi> enumerator = context.Lookup(typeof(G3Gs<GxZi>)) as G3Gs<GxZi>;
            // If the context lacks either the input mode or the item enumerator, nothing counts as
            // a hit.
            if (graphEditorInputMode != null && enumerator != null)
            {
                foreach (GxZi item in enumerator.d0Ox(context, location))
                {
                    // The first matching item ends the search, so later items are not examined.
                    if (graphEditorInputMode.n3aa(item) && item.Lookup(typeof(Fx5n)) != null)
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }
    }
}
