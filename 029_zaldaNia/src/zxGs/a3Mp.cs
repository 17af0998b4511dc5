/*
 * An undo unit that calls one delegate with a stored parameter on Undo and another on Redo. The
 * shorter constructor uses the same delegate for both directions, so only the parameters differ.
 * Omitted parameters default to default(T).
 */
namespace zxGs {
  public sealed class a3Mp<T>: HxTD {
    public a3Mp([Fxfb] string undoName, [Fxfb] t3Mn undoRedo, [CanBeNull] T undoParam = default(T), [CanBeNull] T redoParam = default(T)) : this(undoName, undoRedo, undoRedo, undoParam, redoParam) {
    }

    public a3Mp([Fxfb] string undoName, [Fxfb] t3Mn undo, [Fxfb] t3Mn redo, [CanBeNull] T undoParam = default(T), [CanBeNull] T redoParam = default(T)) : base(undoName, null) {
      this.undo = undo;
      this.redo = redo;
      this.undoParam = undoParam;
      this.redoParam = redoParam;
    }

    public override void Undo() {
      undo.Invoke(undoParam);
    }

    public override void Redo() {
      redo.Invoke(redoParam);
    }

    private readonly t3Mn undo;
    private readonly t3Mn redo;
    private readonly T undoParam;
    private readonly T redoParam;

    public delegate void t3Mn([Fxfb] T param);
  }
}
