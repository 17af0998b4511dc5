using zaldaNia.Canvas.Input;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Interface for intercepting the copy/cut/paste actions of a canvas and providing data storage and
	/// transition for these actions.
	/// </summary>
	public interface IClipboardHandler
	{
		/// <summary>
		/// Gets whether a given item should be copied after copy is invoked when its visibility is queried.
		/// </summary>
		/// <param name="context">The current input mode context.</param>
		/// <param name="item">The item to query for copy visibility.</param>
		/// <returns>whether the item should be copied.</returns>
		/// <seealso cref="Copy"/>
		bool CanCopy([CanBeNull] IClipboardContext context,
                        [NotNull] object item);

		/// <summary>
		/// Gets whether a given item should be cut after cut is invoked when its visibility is queried.
		/// </summary>
		/// <param name="context">The current input mode context.</param>
		/// <param name="item">The item to query for cutting visibility.</param>
		/// <returns>whether the item should be cut.</returns>
		/// <seealso cref="Cut"/>
		bool CanCut([CanBeNull] IClipboardContext context,
                        [NotNull] object item);

		/// <summary>
		/// Gets whether an item should be pasted when paste is invoked and a given item is available; the item will then be passed
		/// to <see cref="Paste"/> when valid.
		/// </summary>
		/// <param name="context">The current input mode context.</param>
		/// <param name="item">The clipboard item to query for paste visibility.</param>
		/// <param name="userData">The data attached to the item; may be null.</param>
		/// <returns>whether the items should be pasted to the canvas.</returns>
		/// <seealso cref="Paste"/>
		bool CanPaste([CanBeNull] IClipboardContext context,
                        [NotNull] object item,
                        [CanBeNull] object userData);

		/// <summary>
		/// Creates a data object from the given items or composes a new item from the given one for copying.
		/// </summary>
		/// <param name="context">The current input mode context.</param>
		/// <param name="item">The item to store in the clipboard.</param>
		/// <returns> a new <see cref="object"/> or null if the given items cannot be copied.</returns>
		/// <seealso cref="Copy"/>
        [CanBeNull]
        object Copy([CanBeNull] IClipboardContext context,
                        [NotNull] object item);

        /// <summary>
        /// Creates a data object from the given items or composes a new item from the given one for cutting.
        /// </summary>
        /// <param name="context">The current input mode context.</param>
        /// <param name="item">The item to store in the clipboard.</param>
        /// <returns> a new <see cref="object"/> or null if the given items cannot be cut.</returns>
        /// <seealso cref="Cut"/>
        [CanBeNull]
        object Cut([CanBeNull] IClipboardContext context,
                    [NotNull] object item);

		/// <summary>
		/// Defines what item type is for pasting.
		/// </summary>
		/// <param name="context">The current input mode context.</param>
		/// <param name="item">The item to paste from the clipboard.</param>
		/// <param name="userData">The data attached to the item; may be null.</param>
		void Paste([CanBeNull] IClipboardContext context,
                    [NotNull] object item,
                    [CanBeNull] object userData);
	}
}
