/*
 * Adapts a rectangle to IBoundsProvider. Both constructors store an IRectangle, and GetBounds
 * turns it into a RectD on each call without reading the canvas context. Two shared instances
 * cover the empty and infinite cases.
 */
using zaldaNia.Support;
using zaldaNia.Canvas.Drawing;

namespace zaldaNia.Canvas.Drawing {
    /// <summary>
    /// Wrapper class for conforming to the <see cref="IBoundsProvider"/> interface
    /// by deriving from an existing geometry object.
    /// </summary>
    public class RectBounds : IBoundsProvider {
        private readonly zaldaNia.Canvas.Geometry.IRectangle rectangle;

        public RectBounds(zaldaNia.Canvas.Geometry.IRectangle rect) {
            this.rectangle = rect;
        }

        public RectBounds(zaldaNia.Canvas.Geometry.Structs.RectD bounds) {
            this.rectangle = bounds.ToSharedRectInterface();
        }

        /// <summary>
        /// The context argument is ignored, so every caller gets bounds built from the same stored
        /// rectangle.
        /// </summary>
        public zaldaNia.Canvas.Geometry.Structs.RectD GetBounds(ICanvasContext ctx) {
            return zaldaNia.Canvas.Geometry.Structs.RectD.FromRectangle(this.rectangle);
        }

        /// <summary>
        /// Shared wrappers let callers reuse one provider for RectD.Empty and RectD.Infinite
        /// instead of creating new ones.
        /// </summary>
        public static readonly IBoundsProvider Empty = new RectBounds(zaldaNia.Canvas.Geometry.Structs.RectD.Empty);

        public static readonly IBoundsProvider Unbound = new RectBounds(zaldaNia.Canvas.Geometry.Structs.RectD.Infinite);
    }
}
