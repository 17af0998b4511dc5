#pragma warning disable 164,219,108

namespace zaldaNia.jalsaTro.Algorithms.Util{


/**
* A priority queue for arbitrary objects. The heap handle of each element
* is stored through a data writer and looked up through a data accessor.
*/
public class ObjectPriorityQueue{
/// <summary>
/// Handles are written through handleWriter and read through handleProvider, so both must see the
/// same storage. A null handle means the object is not queued.
/// </summary>
private IDataAccessor handleProvider;
private IDataWriter handleWriter;
private PriorityHeap heap;
/**
* Constructs a queue with the specified <tt>initialSize</tt>.
* @param initialSize the initial capacity of the underlying heap.
*/
public ObjectPriorityQueue(int initialSize,IDataAccessor provider,IDataWriter acceptor)
{
this.handleProvider=provider;
this.handleWriter=acceptor;
this.heap=new PriorityHeap(initialSize);
}
public virtual void Add(object o,int priority)
{
PriorityHeap.HeapHandle handle=this.heap.a(priority,o);
this.handleWriter.Set(o,handle);
}
public virtual void DecreaseKey(object o,int priority)
{
// o must be queued, otherwise the handle read here is null.
PriorityHeap.HeapHandle handle=(PriorityHeap.HeapHandle)this.handleProvider.Get(o);
this.heap.c(handle,priority);
}
public virtual void IncreaseKey(object o,int priority)
{
PriorityHeap.HeapHandle handle=(PriorityHeap.HeapHandle)this.handleProvider.Get(o);
this.heap.b(handle,priority);
}
public virtual void ChangePriority(object o,int p)
{
PriorityHeap.HeapHandle handle=(PriorityHeap.HeapHandle)this.handleProvider.Get(o);
this.heap.a(handle,p);
}
public virtual object Dequeue()
{
PriorityHeap.HeapHandle handle=this.heap.b();
this.heap.a(handle);
object element=handle.b;
// Clearing the handle makes Contains report false afterwards.
this.handleWriter.Set(handle.b,null);
return element;
}
public virtual object Min{
get{
return (this.heap.b().b);
}
}
public virtual int MinPriority{
get{
return (this.heap.b().a);
}
}
public virtual bool Contains(object o)
{
return (this.handleProvider.Get(o)!=null);
}
public virtual bool Empty{
get{
return this.heap.a();
}
}
public virtual int Size()
{
return this.heap.d();
}
public virtual int GetPriority(object o)
{
PriorityHeap.HeapHandle handle=(PriorityHeap.HeapHandle)this.handleProvider.Get(o);
// Throws NullReferenceException when o is not queued.
return handle.a;
}
public virtual void Remove(object o)
{
PriorityHeap.HeapHandle handle=(PriorityHeap.HeapHandle)this.handleProvider.Get(o);
this.heap.a(handle);
this.handleWriter.Set(o,null);
}
public virtual void Clear()
{
// Dequeuing one element at a time resets the stored handle of every element.
while(!this.Empty){
this.Dequeue();
}
this.heap.e();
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
