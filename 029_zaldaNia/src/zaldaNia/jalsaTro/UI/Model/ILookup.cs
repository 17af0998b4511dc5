/*
 * Declares two parent/child contracts over reference types: IChildProvider only lists children,
 * while IHierarchy adds a root, membership, leaf flags, reparenting and change publishing.
 */
using System.Collections;
using System.Collections.Generic;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Canvas.Model;
namespace zaldaNia.jalsaTro.UI.Model
{
	public interface IChildProvider<T> where T : class
	{
		IEnumerable<T> GetChildren(T parent);
	}
	/// <summary>
	/// Unlike IChildProvider, a hierarchy is also an ITypeLookup and can answer parent, count and
	/// leaf queries.
	/// </summary>
	public interface IHierarchy<T> : ITypeLookup where T : class
	{
		T Root
		{
			get;
		}
		void PublishItemChanged(T item);
		bool Contains(T item);
		IEnumerable<T> GetChildren(T item);
		void AddChild(T parent, T child);
		void Remove(T child);
		T GetParent(T child);
		int GetChildCount(T parent);
		bool IsLeaf(T item);
		void SetLeaf(T item, bool leaf);
		void SetParent(T child, T parent);
	}
}
