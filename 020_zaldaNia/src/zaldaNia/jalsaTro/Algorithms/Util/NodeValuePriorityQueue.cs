/*
 * Keeps graph nodes in a min-priority queue keyed by integer values held in a node map. The heap
 * stores no values itself; it orders nodes through a comparer that reads the map on every
 * comparison. A node's value may therefore change only while the node is out of the heap, which is
 * why value updates remove, write and re-add. When built from a graph, the queue creates its own
 * map and later disposes it; a map supplied by the caller is left alone.
 */
#pragma warning disable 164,219,108

using System;
using zaldaNia.jalsaTro.Util;

namespace zaldaNia.jalsaTro.Algorithms.Util{

public class NodeValuePriorityQueue:IIntPriorityQueue{
/** Gibt an, wie die Nodes in der Queue sortiert werden sollen. */
private INodeMap valueMap;
private bool ownsValueMap;
private Graph graph;
private ValueHeap heap;
public NodeValuePriorityQueue(Graph _graph)
{
this.valueMap=null;
this.heap=null;
this.graph=_graph;
this.valueMap=this.graph.CreateNodeMap();
this.InitializeHeap(this.valueMap);
this.ownsValueMap=true;
}
/// <summary>
/// Fills the queue with every node of the graph, each with the integer its accessor returns for it.
/// </summary>
public NodeValuePriorityQueue(Graph _graph,IDataAccessor _initValues)
{
this.valueMap=null;
this.heap=null;
this.graph=_graph;
this.valueMap=this.graph.CreateNodeMap();
this.InitializeHeap(this.valueMap);
for(INodeCursor nodeCursor=this.graph.CreateNodeCursor();nodeCursor.Ok;nodeCursor.Next()){
this.Add(nodeCursor.Node,_initValues.GetInt(nodeCursor.Node));
}
this.ownsValueMap=true;
}
/// <summary>
/// Uses the caller's map as is: there is no graph, and Dispose will not dispose this map.
/// </summary>
public NodeValuePriorityQueue(INodeMap _valueMap)
{
this.valueMap=null;
this.heap=null;
this.InitializeHeap(_valueMap);
this.graph=null;
this.ownsValueMap=false;
}
private void InitializeHeap(INodeMap values)
{
this.valueMap=values;
this.heap=new ValueHeap(new NodeValueComparer(values));
}
public virtual bool Empty{
get{
return this.heap.IsEmpty();
}
}
public virtual bool Contains(Node n)
{
return this.heap.Contains(n);
}
public virtual void Add(Node n,int value)
{
// The value is written before insertion so the comparer already sees it while the heap places the
// node.
this.valueMap.SetInt(n,value);
this.heap.Add(n);
}
public virtual void Remove(Node n)
{
this.heap.Remove(n);
}
public virtual Node Min{
get{
return (Node)(this.heap.Min());
}
}
public virtual Node RemoveMin()
{
Node min=this.Min;
this.Remove(min);
return min;
}
public virtual void DecreasePriority(Node n,int value)
{
// Taking the node out first keeps the heap from holding a node whose key changed under it.
this.heap.Remove(n);
this.valueMap.SetInt(n,value);
this.heap.Add(n);
}
public virtual void Clear()
{
this.heap.Clear();
}
public virtual int GetPriority(Node v)
{
return this.valueMap.GetInt(v);
}
public virtual void Dispose()
{
this.heap.Clear();
if(this.ownsValueMap){
this.graph.DisposeNodeMap(this.valueMap);
}
}
private sealed class NodeValueComparer:System.Collections.IComparer{
private readonly INodeMap values;
public NodeValueComparer(INodeMap values)
{
this.values=values;
}
public int Compare(object ao,object bo)
{
Node first=(Node)ao;
Node second=(Node)bo;
int firstValue=this.values.GetInt(first);
int secondValue=this.values.GetInt(second);
// Equal values fall back to comparing node indices, so ties between distinct nodes still get an
// order.
if(firstValue==secondValue)return SortHelper.Compare(first.Index,second.Index);
else 	if(firstValue<secondValue)return -1;
else return 1;}

}

}

}

#pragma warning restore 164,219,108
