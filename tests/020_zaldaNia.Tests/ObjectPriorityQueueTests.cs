using NUnit.Framework;
using zaldaNia.jalsaTro.Algorithms.Util;

namespace zaldaNia.Tests
{
	/// <summary>
	/// The priority queue of objects keeps each object's heap handle in a map: it hands the objects
	/// out by rising priority, follows a changed priority, and clears the handle of an object it hands
	/// out or removes.
	/// </summary>
	public class ObjectPriorityQueueTests
	{
		[Test]
		public void ObjectsLeaveByRisingPriorityAfterTheirPrioritiesChange()
		{
			var handles = MapFactory.CreateHashedDataMap();
			var queue = new ObjectPriorityQueue(4, handles, handles);
			queue.Add("a", 5);
			queue.Add("b", 3);
			queue.Add("c", 7);
			queue.Add("d", 4);
			queue.DecreaseKey("c", 1);
			queue.IncreaseKey("b", 6);
			queue.Remove("d");

			Assert.That(queue.Contains("d"), Is.False);
			Assert.That(new[] { queue.Dequeue(), queue.Dequeue(), queue.Dequeue() }, Is.EqualTo(new[] { "c", "a", "b" }));
			Assert.That(queue.Empty && !queue.Contains("c"), Is.True);
		}
	}
}
