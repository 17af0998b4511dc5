using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// This interface represents a label owner.
	/// </summary>
	public interface ILabelOwner : IModelItem
	{
		/// <summary>
		/// All labels of this owner, held as an observable list.
		/// </summary>
		[NotNull]
		IListEnumerable<ILabel> Labels { get; }
	}
}
