using zaldaNia.Support.Annotations;
using zaldaNia.Support;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Extends ILookup, so a handler can ask the context for further services beyond the three
	/// properties declared here.
	/// </summary>
	public interface IClipboardContext : ILookup
	{
		/// <summary>
		/// Gets the clip-board in which pasted items were copied to or cut.
		/// </summary>
		[NotNull]
		GraphClipboard Clipboard { get; }

		/// <summary>
		/// Gets the source graph of the paste operation.
		/// </summary>
		[NotNull]
		IGraph SourceGraph { get; }

		/// <summary>
		/// Gets the target graph of the paste operation.
		/// This is the graph pasted to.
		/// </summary>
		[NotNull]
		IGraph TargetGraph { get; }
	}
}
