using zaldaNia.Canvas.Model;
using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// A delegate that is used when copying items from one graph to another.
	/// </summary>
	/// <param name="original">The original item.</param>
	/// <param name="copy">The original items copy which will be duplicated into another <see cref="IGraph"/>.</param>
	public delegate void ItemCopiedHandler([NotNull]IModelItem original, [NotNull]IModelItem copy);
}
