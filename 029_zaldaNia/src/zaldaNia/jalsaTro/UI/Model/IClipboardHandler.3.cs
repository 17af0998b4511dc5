using zaldaNia.Support.Annotations;
using zaldaNia.jalsaTro.UI.Input;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Handles clipboard operations for an item.
	/// </summary>
	public interface IClipboardHandler
	{
		/// <summary>
		/// Determines if <paramref name="item"/> may be copied.
		/// </summary>
		bool CanCopy([CanBeNull] IClipboardContext context, [NotNull] object item);

		/// <summary>
		/// Determines if <paramref name="item"/> may be cut.
		/// </summary>
		bool CanCut([CanBeNull] IClipboardContext context, [NotNull] object item);

		/// <summary>
		/// Determines if <paramref name="item"/> may be pasted.
		/// </summary>
		bool CanPaste([CanBeNull] IClipboardContext context, [NotNull] object item, [CanBeNull] object userData);
		
		/// <summary>
		/// Called by the clipboard if <paramref name="item"/> is intended to be copied.
		/// </summary>
		[NotNull]
		object Copy([CanBeNull]  IClipboardContext context, [NotNull] object item);

		/// <summary>
		/// Called by the clipboard if <paramref name="item"/> is intended to be cut.
		/// </summary>
		[NotNull]
		object Cut([CanBeNull] IClipboardContext context, [NotNull] object item);

		/// <summary>
		/// Called by the clipboard if <paramref name="item"/> is intended to be pasted.
		/// </summary>
		void Paste([CanBeNull] IClipboardContext context, [NotNull] object item, object userData);
	}
}
