using System.Collections.Generic;

namespace zaldaNia.jalsaTro.UI.Model {
	/// <summary>
	/// Provides the children of an item.
	/// </summary>
	/// <typeparam name="T">The type of the items.</typeparam>
	public interface IChildProvider<T> where T : class {

		/// <summary>
		/// Returns the children of the given parent.
		/// </summary>
		IEnumerable<T> GetChildren(T parent);
	}
}
