using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The doubly linked list that the layouters keep their nodes, edges and points in: its list iterator steps both
	/// ways and removes the element it stepped over last.
	/// </summary>
	public class DoublyLinkedListTests
	{
		[Test]
		public void RemovingTheElementSteppedBackToLeavesTheIteratorBeforeTheNextOne()
		{
			var list = new DoublyLinkedList(new object[] { "a", "b", "c" });
			var iterator = list.GetListIterator(0);
			iterator.Next();
			iterator.Next();
			iterator.Previous();

			iterator.Remove();

			Assert.That(iterator.Next(), Is.EqualTo("c"));
			Assert.That(list.ToArray(), Is.EqualTo(new object[] { "a", "c" }));
		}

		[Test]
		public void AnElementAddedAtTheEndCanBeSteppedBackToAndRemoved()
		{
			var list = new DoublyLinkedList(new object[] { "a" });
			var iterator = list.GetListIterator(1);
			iterator.Add("b");

			Assert.That(iterator.Previous(), Is.EqualTo("b"));
			iterator.Remove();

			Assert.That(list.ToArray(), Is.EqualTo(new object[] { "a" }));
		}
	}
}
