using System.Windows.Media;

namespace zaldaNia.Canvas.Drawing {
  /// <summary>
  /// Provides factory methods for Drawables.
  /// </summary>
  public static class PainterFactory {

    /// <summary>
    /// Returns an empty Drawable that does not paint anything.
    /// </summary>
    public static readonly IPaintable Empty = new EmptyPainter();

    /// <summary>
    /// Creates a Drawable that uses the given handler for painting.
    /// This Drawable is not suitable as a default model item and will
    /// not provide any hit test or other interaction capabilities.
    /// </summary>
    public static IPaintable Create(PaintHandler handler) {
      // The handler is stored as given and invoked on every Paint call, so a null handler only
      // fails at paint time.
      return new DelegatePainter(handler);
    }

    #region Empty implementation
    private class EmptyPainter : IPaintable {
      #region IPaintable Members

      /// <summary>
      /// Intentionally paints nothing; a single shared instance backs Empty, so it must stay
      /// stateless.
      /// </summary>
      public void Paint(DrawingContext g, IPaintContext ctx) {
      }

      #endregion
    }
    #endregion

    #region Create implementation
    private sealed class DelegatePainter : IPaintable {
      private readonly PaintHandler handler;

      public DelegatePainter(PaintHandler handler) {
        this.handler = handler;
      }

      #region IPaintable Members

      /// <summary>
      /// No null check here; the handler is called directly with the same context and drawing
      /// target.
      /// </summary>
      public void Paint(DrawingContext g, IPaintContext ctx) {
        handler(g, ctx);
      }

      #endregion
    }
    #endregion
  }
}
