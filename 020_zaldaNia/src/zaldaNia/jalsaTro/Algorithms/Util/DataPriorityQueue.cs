namespace zaldaNia.jalsaTro.Algorithms.Util
{
	/// <summary>
	/// A priority queue whose operations run in logarithmic time in the size
	/// of the queue. The internal entry of each element is stored with the element
	/// and retrieved for later priority changes.
	/// </summary>
	public class DataPriorityQueue
	{
		private DoubleHeap queue;
		/// <summary>
		/// Reads back the heap entry that was stored for an element. It must see the values written
		/// through indexAcceptor, normally by sharing the same backing map.
		/// </summary>
		private IDataAccessor entryProvider;
		private IDataWriter indexAcceptor;
		
		/// <summary>
		/// Creates a new empty queue with a given initial size.
		/// </summary>
		/// <param name="provider">this accessor is used to map elements in the
		/// queue to its internal entries.</param>
		/// <param name="acceptor">A writer that stores the internal entries with
		/// their respective elements in the queue. This is useful to
		/// store the entry of an object with its object for later retrieval.</param>
		public DataPriorityQueue(int initialSize, IDataAccessor provider, IDataWriter acceptor)
		{
			this.entryProvider = provider;
			this.indexAcceptor = acceptor;
			queue = new DoubleHeap(initialSize);
		}
		
		/// <summary>Inserts the specified element into this priority queue.</summary>
		/// <param name="o">the element to be inserted.</param>
		/// <param name="priority">the element's priority (minimum priority is the queue's first element).</param>
		public virtual void Add(object o, double priority)
		{
			// The returned heap node is the handle that all later priority changes and removals
			// look up.
			DoubleHeapNode newEntry = queue.Add(priority, o);
			// Store entry for later retrieval 
			indexAcceptor.Set(o, newEntry);
		}
		
		/// <summary>Decreases the priority of an element in the queue
		/// by changing its corresponding entry in the internal queue.</summary>
		/// <param name="o">the element to change.</param>
		/// <param name="priority">the new element's priority.</param>
		public virtual void DecreasePriority(object o, double priority)
		{
			// The element must currently be in the queue. Otherwise the entry is null, or stale
			// after removal, and the heap call receives it unchecked.
			DoubleHeapNode entry = (DoubleHeapNode) entryProvider.Get(o);
			queue.DecreaseKey(entry, priority);
		}
		
		/// <summary>Increases the priority of an element in the queue
		/// by changing its corresponding entry in the internal queue.</summary>
		/// <param name="o">the element to change.</param>
		/// <param name="priority">the new element's priority.</param>
		public virtual void IncreasePriority(object o, double priority)
		{
			DoubleHeapNode entry = (DoubleHeapNode) entryProvider.Get(o);
			queue.IncreaseKey(entry, priority);
		}
		
		/// <summary>Changes a priority of an element in the queue without
		/// regarding whether it is increased or decreased.</summary>
		/// <param name="o">the element to change.</param>
		/// <param name="priority">the new element's priority.</param>
		public virtual void SetPriority(object o, double priority)
		{
			DoubleHeapNode entry = (DoubleHeapNode) entryProvider.Get(o);
			queue.ChangeKey(entry, priority);
		}
		
		/// <summary>
		/// Removes and returns the first (minimum priority) element of the queue.
		/// The removed element is also signaled to the writer given in the constructor via
		/// <code>IDataWriter.Set(object holder, object value)</code>
		/// </summary>
		/// <returns>an element with the minimum priority.</returns>
		public virtual object Dequeue()
		{
			DoubleHeapNode entry = queue.PeekMin();
			queue.Remove(entry);
			object retVal = entry.Data;
			// Clears the stored entry so that Contains returns false for the element after it
			// leaves the queue.
			indexAcceptor.Set(retVal, null);
			return retVal;
		}
		
		/// <summary>
		/// Returns first element (minimum priority) of the queue without removing it
		/// </summary>
		public virtual object Min
		{
			get
			{
				return queue.PeekMin().Data;
			}
		}
		
		/// <summary>
		/// Returns the minimum priority of the elements of this queue
		/// </summary>
		public virtual double MinPriority
		{
			get
			{
				return queue.PeekMin().Priority;
			}
		}
		
		/// <summary>
		/// Returns <code>true</code> if the queue contains the specified element.
		/// </summary>
		public virtual bool Contains(object o)
		{
			// Depends on Dequeue and Remove writing null. An element whose entry was never written
			// must read back as null for this to hold.
			return entryProvider.Get(o) != null;
		}
		
		/// <summary>
		/// Tests if the queue is currently empty
		/// </summary>
		public virtual bool Empty
		{
			get
			{
				return queue.IsEmpty();
			}
		}
		
		/// <summary>
		/// Returns the current size of this queue
		/// </summary>
		/// <returns> the number of elements of this queue</returns>
		public virtual int Size()
		{
			return queue.Size();
		}
		
		/// <summary>
		/// Returns the priority of a given element in the queue
		/// </summary>
		/// <param name="o">the element to examine</param>
		/// <returns>the priority associated with the element.</returns>
		public virtual double GetPriority(object o)
		{
			DoubleHeapNode entry = (DoubleHeapNode) entryProvider.Get(o);
			return entry.Priority;
		}
		
		/// <summary>
		/// Removes the given element from the queue.
		/// </summary>
		/// <param name="o">the element to be removed</param>
		public virtual void Remove(object o)
		{
			DoubleHeapNode entry = (DoubleHeapNode) entryProvider.Get(o);
			queue.Remove(entry);
			// Cleared only after removal from the heap, so the entry looked up above is still
			// valid during the heap call.
			indexAcceptor.Set(o, null);
		}
		
		/// <summary>
		/// Remove all elements from the queue.
		/// </summary>
		public virtual void Clear()
		{
			// Dequeues one element at a time instead of just clearing the heap, so every element's
			// stored entry is reset to null and Contains stays correct.
			while (!this.Empty)
			{
				this.Dequeue();
			}
			queue.Clear();
		}
		
		/// <summary>
		/// Frees all resources used by this queue.
		/// </summary>
		public virtual void Dispose()
		{
			// Leaves the queue unusable: every later call throws NullReferenceException.
			entryProvider = null;
			indexAcceptor = null;
			queue = null;
		}
	}
}
