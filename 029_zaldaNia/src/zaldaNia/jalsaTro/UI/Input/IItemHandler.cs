using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Input
{
	/// <summary>
	/// A callback by which clients may process items within an input mode.
	/// </summary>
	public interface IItemHandler
	{
		/// <summary>
		/// Called for an item that is processed.
		/// </summary>
		/// <param name="context">The snap controller.</param>
		/// <param name="args">The input mode.</param>
		/// <param name="item">The item which will be processed.</param>
		void ProcessItem([NotNull] SnapController context, [NotNull] FixedSnapLineInputMode args, [NotNull] IModelItem item);
	}
}
