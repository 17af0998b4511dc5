/*
 * Wraps a heap of arbitrary objects and records, for each object, the heap handle that locates it.
 * The handle is stored through the writer and read back through the accessor. Key changes and
 * removal look the handle up instead of searching the heap. Membership is just whether a handle is
 * stored, so each path that takes an object out writes a null handle back.
 */
#pragma warning disable 164,219,108

namespace zaldaNia.jalsaTro.Algorithms.Util{


/**
* A priority queue for arbitrary objects. The heap handle of each element
* is stored through a data writer and looked up through a data accessor.
*/
public class ObjectPriorityQueue{
private IDataAccessor handleProvider;
private IDataWriter handleWriter;
private DoubleHeap heap;
/**
* Constructs a queue with the specified <tt>initialSize</tt>.
* @param initialSize the initial capacity of the underlying heap.
*/
public ObjectPriorityQueue(int initialSize,IDataAccessor provider,IDataWriter acceptor)
{
this.handleProvider=provider;
this.handleWriter=acceptor;
this.heap=new DoubleHeap(initialSize);
}
public virtual void Add(object o,int priority)
{
DoubleHeapNode handle=this.heap.Add(priority,o);
// The handle must be stored so later key changes, priority lookups and removal can find this
// entry.
this.handleWriter.Set(o,handle);
}
public virtual void DecreaseKey(object o,int priority)
{
DoubleHeapNode handle=(DoubleHeapNode)this.handleProvider.Get(o);
this.heap.DecreaseKey(handle,priority);
}
public virtual void IncreaseKey(object o,int priority)
{
DoubleHeapNode handle=(DoubleHeapNode)this.handleProvider.Get(o);
this.heap.IncreaseKey(handle,priority);
}
public virtual void ChangePriority(object o,int p)
{
DoubleHeapNode handle=(DoubleHeapNode)this.handleProvider.Get(o);
this.heap.ChangeKey(handle,p);
}
public virtual object Dequeue()
{
DoubleHeapNode handle=this.heap.PeekMin();
this.heap.Remove(handle);
object element=handle.Data;
// Clearing the handle makes Contains report false for the dequeued object.
this.handleWriter.Set(handle.Data,null);
return element;
}
public virtual object Min{
get{
return (this.heap.PeekMin().Data);
}
}
public virtual int MinPriority{
get{
return ((int)this.heap.PeekMin().Priority);
}
}
public virtual bool Contains(object o)
{
// Depends on every removal path having written a null handle for the object.
return (this.handleProvider.Get(o)!=null);
}
public virtual bool Empty{
get{
return this.heap.IsEmpty();
}
}
public virtual int Size()
{
return this.heap.Size();
}
public virtual int GetPriority(object o)
{
DoubleHeapNode handle=(DoubleHeapNode)this.handleProvider.Get(o);
return (int)handle.Priority;
}
public virtual void Remove(object o)
{
DoubleHeapNode handle=(DoubleHeapNode)this.handleProvider.Get(o);
this.heap.Remove(handle);
this.handleWriter.Set(o,null);
}
public virtual void Clear()
{
// Dequeuing one by one resets each object's stored handle, which clearing the heap alone would not
// do.
while(!this.Empty){
this.Dequeue();
}
this.heap.Clear();
}
public virtual void Dispose()
{
this.handleProvider=null;
this.handleWriter=null;
this.heap=null;
}
}

}

#pragma warning restore 164,219,108
