using System;
using zaldaNia.Utils;
using zaldaNia.Collections;
using zaldaNia.Graph;
using zaldaNia.Annotations;
using zaldaNia.Canvas;
namespace Viewer
{
    /// <summary>
    /// Event notification for changes of an items visual representation. I.e. this will be broadcasted whenever a brush, 
    /// an image, the style of an item etc. has changed.
    /// </summary>
    /// <typeparam name="T">type of brush, image, shape.</typeparam>
    public class VisualChangedArgs<T> : EventArgs
        where T : class
    {
        /// <summary>
        /// The NotNull annotations on these fields and on the constructor are hints for analysis
        /// tools only; no runtime check rejects a null argument.
        /// </summary>
        [NotNull]
        private readonly T originalVisual;
        [NotNull]
        private readonly T copiedVisual;
        /// <summary>
        /// Creates a new event instance.
        /// </summary>
        /// <param name="original">original visual.</param>
        /// <param name="copy">visual after change.</param>
        public VisualChangedArgs([NotNull]T original, [NotNull]T copy)
        {
            // Both values are stored as references, so later changes to either object are seen
            // through these properties.
            this.originalVisual = original;
            this.copiedVisual = copy;
        }

        /// <summary>
        /// The previous (original) visual of this object
        /// </summary>
        /// <value>The original visual</value>
        [NotNull]
        public T OriginalVisual
        {
            // Read-only after construction; a handler cannot swap the old or new visual on this
            // instance.
            get { return originalVisual; }
        }

        /// <summary>
        /// The new copied visual of this object
        /// </summary>
        /// <value>The copied visual</value>
        [NotNull]
        public T CopiedVisual
        {
            get { return copiedVisual; }
        }
    }
}
