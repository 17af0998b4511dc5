/*
 * Enumerable selection with per-item query and set, a count, and clear.
 */
using System.Collections.Generic;

namespace jhp8
{
	public interface ISelectionModel<T> : IEnumerable<T>, System.Collections.IEnumerable
	{
		bool IsSelected([Lh03] T item);

		void SetSelected([Lh03] T item, bool selected);

		int Count { get; }

		void Clear();
	}
}
