using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// An item that owns labels.
	/// </summary>
	public interface ILabelOwner : IModelItem {

		/// <summary>
		/// The labels of this item.
		/// </summary>
		[NotNull]
		IListEnumerable<ILabel> Labels { get; }
	}
}
