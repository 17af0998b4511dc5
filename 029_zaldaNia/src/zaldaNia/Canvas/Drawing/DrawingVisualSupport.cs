/*
 * Builds and refreshes a container visual with two fixed slots: slot 0 for the first creator and
 * slot 1 for the second. CreatePair always adds exactly two children and puts a private
 * placeholder in any slot whose creator is null, so child positions never shift. UpdatePair reuses
 * a container with exactly two children and handles each slot on its own by creating, updating,
 * keeping or replacing it. Any other old visual makes it rebuild through CreatePair. Callers
 * should pass the visual returned by either method back in as oldVisual.
 */
namespace zaldaNia.Canvas.Drawing
{
    using System.Windows.Media;
    using zaldaNia.Support.Annotations;

    public static class DrawingVisualSupport
    {
        /// <summary>
        /// The result always has two children in creator order, and a placeholder fills the slot of
        /// a null creator.
        /// </summary>
        [NotNull]
        public static Visual CreatePair(IPaintContext ctx, [CanBeNull]IVisualCreator c1,
                                        [CanBeNull]IVisualCreator c2)
        {
            ContainerVisual result = new ContainerVisual();
            if (c1 != null)
            {
                result.Children.Add(c1.CreateVisual(ctx));
                if (c2 != null)
                {
                    result.Children.Add(c2.CreateVisual(ctx));
                }
                else
                {
                    result.Children.Add(new EmptyVisual());
                }
            }
            else
            {
                result.Children.Add(new EmptyVisual());
                if (c2 != null)
                {
                    result.Children.Add(c2.CreateVisual(ctx));
                }
                else
                {
                    result.Children.Add(new EmptyVisual());
                }
            }
            return result;
        }

        [NotNull]
        public static Visual UpdatePair(IPaintContext ctx, Visual oldVisual, [CanBeNull]IVisualCreator c1,
                                        [CanBeNull]IVisualCreator c2)
        {
            ContainerVisual cv = oldVisual as ContainerVisual;
            // Only a container with exactly two children counts as an earlier pair. Null or any
            // other visual is rebuilt from scratch at the else branch.
            if (cv != null && cv.Children.Count == 2)
            {
                Visual oldC1 = cv.Children[0];

                Visual newC1;
                if (c1 != null)
                {
                    // A placeholder is not the creator's own visual, so an empty slot gets a fresh
                    // visual, while a real old visual is passed to UpdateVisual for reuse.
                    if (oldC1 is EmptyVisual)
                    {
                        newC1 = c1.CreateVisual(ctx);
                    }
                    else
                    {
                        newC1 = c1.UpdateVisual(ctx, oldC1);
                    }
                }
                else
                {
                    // An existing placeholder is kept as is, but a real visual from a creator that
                    // has since become null is swapped for a new placeholder.
                    if (oldC1 is EmptyVisual)
                    {
                        newC1 = oldC1;
                    }
                    else
                    {
                        newC1 = new EmptyVisual();
                    }
                }
                // The slot is written only when the reference changed, so a visual that
                // UpdateVisual returned unchanged stays in the collection untouched.
                if (newC1 != oldC1)
                {
                    cv.Children[0] = newC1;
                }

                Visual oldC2 = cv.Children[1];

                Visual newC2 = oldC2;
                if (c2 != null)
                {
                    if (oldC2 is EmptyVisual)
                    {
                        newC2 = c2.CreateVisual(ctx);
                    }
                    else
                    {
                        newC2 = c2.UpdateVisual(ctx, oldC2);
                    }
                }
                else
                {
                    if (oldC2 is EmptyVisual)
                    {
                        newC2 = oldC2;
                    }
                    else
                    {
                        newC2 = new EmptyVisual();
                    }
                }
                if (newC2 != oldC2)
                {
                    cv.Children[1] = newC2;
                }

                return cv;
            }
            else
            {
                return CreatePair(ctx, c1, c2);
            }
        }

        /// <summary>
        /// Marks an unused slot. The is-checks in UpdatePair rely on this type to tell a
        /// placeholder from a creator's visual.
        /// </summary>
        private class EmptyVisual : Visual
        {
            public EmptyVisual()
            {
            }
        }
    }
}
