using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// This interface represents the owner of a port.
	/// </summary>
	public interface IPortOwner : IModelItem
	{
		/// <summary>
		/// Returns an observable collection of <see cref="IPort"/>s.
		/// </summary>
		[NotNull]
		IListEnumerable<IPort> Ports { get; }
	}
}
