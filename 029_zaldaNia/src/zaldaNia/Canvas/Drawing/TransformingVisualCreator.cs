using System.Windows.Media;

namespace zaldaNia.Canvas.Drawing
{
    /// <summary>
    /// Wraps a visual creator and applies a transform to the visual that it produces.
    /// </summary>
    /// <seealso cref="TransformedVisual"/>
    public class TransformingVisualCreator : IVisualCreator
    {
        private readonly IVisualCreator _creator;
        private readonly Transform _transform;

        /// <summary>
        /// Neither argument is checked for null; CreateVisual and UpdateVisual use both.
        /// </summary>
        public TransformingVisualCreator(IVisualCreator creator, Transform transform)
        {
            _creator = creator;
            _transform = transform;
        }

        #region IVisualCreator Members

        public Visual CreateVisual(IPaintContext ctx)
        {
            var visual = _creator.CreateVisual(ctx);
            return new TransformedVisual(visual, _transform);
        }

        public Visual UpdateVisual(IPaintContext ctx, Visual oldVisual)
        {
            if (oldVisual is TransformedVisual)
            {
                TransformedVisual myVisual = (TransformedVisual)oldVisual;
                // The inner creator may return the same visual or a new one; the setter swaps
                // children only when the reference differs.
                myVisual.Visual = _creator.UpdateVisual(ctx, myVisual.Visual);

                // The matrix is copied into the existing transform only when it is an unfrozen
                // MatrixTransform and the new one is also a MatrixTransform that is frozen;
                // otherwise the new transform replaces it.
                if (myVisual.Transform is MatrixTransform &&
                    myVisual.Transform.GetType() == _transform.GetType() &&
                    !myVisual.Transform.IsFrozen &&
                    _transform.IsFrozen)
                {
                    ((MatrixTransform)myVisual.Transform).Matrix = _transform.Value;
                }
                else
                {
                    // Assigning the new transform object replaces VisualTransform, so later
                    // changes to an unfrozen _transform show up directly on this visual.
                    myVisual.Transform = _transform;
                }
                return myVisual;
            }
            // Any other old visual, including null, is not reused and a fresh wrapper is built.
            return CreateVisual(ctx);
        }

        #endregion

        #region Nested type: TransformedVisual

        /// <summary>
        /// Hosts the created visual and applies the transform to it.
        /// </summary>
        /// <seealso cref="TransformingVisualCreator"/>
        private class TransformedVisual : Visual
        {
            /// <summary>
            /// The visual.
            /// </summary>
            private Visual _visual;

            public TransformedVisual(Visual visual, Transform transform)
            {
                Visual = visual;
                Transform = transform;
            }

            /// <summary>
            /// Gets or sets the hosted visual.
            /// </summary>
            /// <value>the hosted visual</value>
            public Visual Visual
            {
                get { return _visual; }
                set
                {
                    // do add only if not up-to-date
                    if (_visual != value)
                    {
                        if (_visual != null)
                        {
                            // remove last
                            var oldChild = _visual;
                            // The field is cleared before RemoveVisualChild so VisualChildrenCount
                            // already reports 0 while the child is detached.
                            _visual = null;
                            RemoveVisualChild(oldChild);
                        }
                        // register new
                        _visual = value;
                        if (value != null)
                        {
                            // A null value leaves the wrapper with no children, so
                            // VisualChildrenCount returns 0.
                            AddVisualChild(value);
                        }
                    }
                }
            }

            /// <summary>
            /// Returns a child at the specified index from a collection of child elements.
            /// </summary>
            /// <returns>
            /// The hosted visual for index 0, otherwise null.
            /// </returns>
            /// <param name="index">The zero-based index of the requested child element in the collection.
            ///                 </param>
            protected override Visual GetVisualChild(int index)
            {
                // Only index 0 is valid, because this visual holds at most one child.
                if (index == 0)
                {
                    return _visual;
                }
                else
                {
                    return null;
                }
            }

            protected override int VisualChildrenCount
            {
                get
                {
                    if (_visual != null)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// Maps onto VisualTransform, so the transform applies to the hosted child along with
            /// anything this visual draws.
            /// </summary>
            public Transform Transform
            {
                get { return VisualTransform; }
                set { VisualTransform = value; }
            }
        }

        #endregion
    }
}
