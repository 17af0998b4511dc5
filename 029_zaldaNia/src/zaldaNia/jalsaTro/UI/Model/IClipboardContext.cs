using zaldaNia.Support;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// The context of a clipboard operation.
	/// </summary>
	public interface IClipboardContext : IContextLookup {

		/// <summary>
		/// The clipboard in use.
		/// </summary>
		[NotNull]
		IGraphClipboard Clipboard { get; }

		/// <summary>
		/// The graph the items are copied from.
		/// </summary>
		[NotNull]
		IGraph SourceGraph { get; }

		/// <summary>
		/// The graph the items are copied to.
		/// </summary>
		[NotNull]
		IGraph TargetGraph { get; }
	}
}
