/*
 * Generic interface that returns the children of a reference-typed parent.
 */
using System.Collections.Generic;

namespace zaldaNia.jalsaTro.UI.Model
{
	public interface IChildProvider<T> where T : class
	{
		IEnumerable<T> GetChildren( T parent );
	}
}
