/*
 * Declares a clipboard contract that pairs a check with each operation on an item, along with
 * delegates for reporting copies and item events.
 */
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
  /// <summary>
  /// Handles clipboard operations for items.
  /// </summary>
  public interface IClipboardHandler
  {
    bool CanCopy([CanBeNull] ClipboardContext context, [NotNull] object item);

    bool CanCut([CanBeNull] ClipboardContext context, [NotNull] object item);

    /// <summary>
    /// The context may be null here, and the extra user data may be null too.
    /// </summary>
    bool CanPaste([CanBeNull] ClipboardContext context, [NotNull] object item, [CanBeNull] object userData);

    /// <summary>
    /// Copy and Cut return a plain object rather than a model item, so the result is not limited to
    /// graph items.
    /// </summary>
    object Copy([CanBeNull] ClipboardContext context, [NotNull] object item);

    object Cut([CanBeNull] ClipboardContext context, [NotNull] object item);

    void Paste([CanBeNull] ClipboardContext context, [NotNull] object item, object userData);
  }

  public delegate void ItemCopiedHandler([NotNull] IModelItem original, [NotNull] IModelItem copy);

  public delegate void ItemEventHandler<T>(object source, ItemEventArgs<T> eventArgs) where T : class;
}
