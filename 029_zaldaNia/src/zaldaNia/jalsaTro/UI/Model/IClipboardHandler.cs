/*
 * Declares per-item clipboard hooks that pair a Can query with an action for each of copy, cut and
 * paste. Each takes an optional editor context and a non-null item. Copy and cut return an object,
 * and paste also receives caller-supplied user data.
 */
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
  public interface IClipboardHandler {

    bool CanCopy([CanBeNull] IGraphEditorContext context, [NotNull] object item);
    bool CanCut([CanBeNull] IGraphEditorContext context, [NotNull] object item);
    bool CanPaste([CanBeNull] IGraphEditorContext context, [NotNull] object item, [CanBeNull] object userData);

    object Copy([CanBeNull] IGraphEditorContext context, [NotNull] object item);
    object Cut([CanBeNull] IGraphEditorContext context, [NotNull] object item);
    void Paste([CanBeNull] IGraphEditorContext context, [NotNull] object item, object userData);
  }
}
