/*
 * Moves several items as one. At the start of a drag it gathers a handler for each item in the
 * input mode's k0vv collection into a composite v386<GxZi>. Every later drag call is forwarded to
 * that composite, and Location is read from it too. InitializeDrag must run first, because
 * HandleMove only forwards to whatever was gathered there.
 */
using System.Runtime.CompilerServices;
using zaldaNia.Controls.Input;
using zaldaNia.Geometry;

namespace zxGs
{
    internal class SelectionPositionHandler : Fx5n, Gx5F
    {
        public jxy3 Location
        {
            get
            {
                return this.compositeHandler.Location;
            }
        }

        public void InitializeDrag(ex9E context)
        {
            this.compositeHandler.b();
            GraphEditorInputMode graphEditorInputMode = PxaH.TxaJ<GraphEditorInputMode>(context);
            if (graphEditorInputMode != null && graphEditorInputMode.k0vv != null)
            {
                using (global::System.Collections.Generic.IEnumerator<GxZi> enumerator = graphEditorInputMode.k0vv.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        GxZi item = enumerator.Current;
                        // Items that fail the e check are skipped. An item with an Fx5n is added
                        // with Q38v. An sxO6 is looked for only when there is no Fx5n, and then it
                        // is added with R38H. Items with neither are left out.
                        if (graphEditorInputMode.e(item))
                        {
                            Fx5n positionHandler = PxaH.TxaJ<Fx5n>(item);
                            if (positionHandler != null)
                            {
                                this.compositeHandler.Q38v(item, positionHandler);
                            }
                            else
                            {
                                sxO6 otherHandler = PxaH.TxaJ<sxO6>(item);
                                if (otherHandler != null)
                                {
                                    this.compositeHandler.R38H(item, otherHandler);
                                }
                            }
                        }
                    }
                }
            }
            // The composite is initialized after all items are added, even when none were found
            // because the mode or k0vv was missing.
            this.compositeHandler.InitializeDrag(context);
        }

        public void CancelDrag(ex9E context, PointD originalLocation)
        {
            this.compositeHandler.CancelDrag(context, originalLocation);
            this.compositeHandler.b();
        }

        public void DragFinished(ex9E context, PointD originalLocation, PointD newLocation)
        {
            this.compositeHandler.DragFinished(context, originalLocation, newLocation);
            this.compositeHandler.b();
        }

        public void HandleMove(ex9E context, PointD originalLocation, PointD newLocation)
        {
            this.compositeHandler.HandleMove(context, originalLocation, newLocation);
        }

        private readonly v386<GxZi> compositeHandler = new v386<GxZi>();
    }
}
