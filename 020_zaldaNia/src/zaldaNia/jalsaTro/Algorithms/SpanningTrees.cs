/*
 * Builds spanning forests and treats every edge as undirected. KruskalTree sorts edges by cost and
 * joins them through disjoint sets. ShortestPathTree grows trees from a priority queue keyed on
 * the cheapest single edge into the tree. Uniform takes edges in graph order and ignores cost.
 * Each returns its chosen edges as an EdgeList, which TotalCost can sum.
 */
using System;
using zaldaNia.jalsaTro.Algorithms.Util;
using zaldaNia.jalsaTro.Algorithms;
namespace zaldaNia.jalsaTro.Algorithms{
using Dbg = System.Diagnostics.Debug;
using IO = System.IO;
// MelbeTra disable RedundantAssignment
// MelbeTra disable RedundantCaseLabel
// MelbeTra disable RedundantThisQualifier
// MelbeTra disable RedundantNameQualifier
// MelbeTra disable InconsistentNaming
// MelbeTra disable FunctionNeverReturns
// MelbeTra disable RedundantBaseConstructorCall

public class SpanningTrees{
/// <summary>
/// Delegates to ShortestPathTree, so the edges chosen are the ones picked by the priority-queue
/// routine.
/// </summary>
public static EdgeList Minimum(Graph graph, IDataAccessor cost){
return ShortestPathTree(graph, cost);
}
public static EdgeList KruskalTree(Graph graph, IDataAccessor cost){
EdgeList result = new EdgeList();
DisjointSets unionFind = new DisjointSets(graph);
EdgeList sortableEdges = new EdgeList(graph.CreateEdgeCursor());
SortableEdgesToSpanningTree(sortableEdges, cost, unionFind, result);
return result;
}
static void SortableEdgesToSpanningTree(EdgeList sortableEdges, IDataAccessor cost, DisjointSets unionFind, EdgeList result){
// Edges are taken in the comparer's cost order. An edge whose ends already share a set would close
// a cycle, so it is skipped.
sortableEdges.Sort(zaldaNia.jalsaTro.Algorithms.Util.SortHelper.CreateDoubleComparer(cost));
for (IEdgeCursor it = sortableEdges.Edges(); it.Ok; it.Next()){
Edge edge = it.Edge;
Node u = edge.Source;
Node v = edge.Target;
if (unionFind.InSameSet(u, v)){
continue;
}
result.Add(edge);
unionFind.Union(u, v);
}
}
public static EdgeList ShortestPathTree(Graph graph, IDataAccessor cost){
EdgeList result = new EdgeList();
zaldaNia.jalsaTro.Algorithms.Util.IDoublePriorityQueue h = new zaldaNia.jalsaTro.Algorithms.Util.DoubleNodePriorityQueue(graph);
double[] bestcost = new double[graph.N];
ArrayHelper.Fill(bestcost, double.PositiveInfinity);
Edge[] besttree = new Edge[graph.N];
INodeCursor it = graph.CreateNodeCursor();
while (it.Ok){
h.Add(it.Node, double.PositiveInfinity);
it.Next();
}
// A removed node with a finite cost joins the tree through its besttree edge. A node still at
// infinity starts a new tree, so a disconnected graph yields a forest. Negative infinity marks a
// node done, because no weight is below it. Priority is one edge's weight, not a path length.
while (!h.Empty){
Node mintree = h.RemoveMin();
int pos = mintree.Index;
if (bestcost[pos] != double.PositiveInfinity){
result.Add(besttree[pos]);
}
bestcost[pos] = double.NegativeInfinity;
for (Edge e = mintree.FirstOutEdge; e != null; e = e.NextOutEdge){
Node w = e.Target;
int z = w.Index;
double weight = cost.GetDouble(e);
if (weight < bestcost[z]){
h.DecreasePriority(w, weight);
bestcost[z] = weight;
besttree[z] = e;
}
}
for (Edge e = mintree.FirstInEdge; e != null; e = e.NextInEdge){
Node w = e.Source;
int z = w.Index;
double weight = cost.GetDouble(e);
if (weight < bestcost[z]){
h.DecreasePriority(w, weight);
bestcost[z] = weight;
besttree[z] = e;
}
}
}
return result;
}
public static EdgeList Uniform(Graph graph){
EdgeList result = new EdgeList();
DisjointSets unionFind = new DisjointSets(graph);
for (IEdgeCursor it = graph.CreateEdgeCursor(); it.Ok; it.Next()){
Edge edge = it.Edge;
Node u = edge.Source;
Node v = edge.Target;
if (unionFind.InSameSet(u, v)){
continue;
}
result.Add(edge);
unionFind.Union(u, v);
}
return result;
}
/// <summary>
/// An empty list sums to 0.0.
/// </summary>
public static double TotalCost(EdgeList treeEdges, IDataAccessor edgeCost){
double result = 0.0;
for (IEdgeCursor it = treeEdges.Edges(); it.Ok; it.Next()){
result += edgeCost.GetDouble(it.Edge);
}
return result;
}
}

// MelbeTra restore RedundantAssignment
// MelbeTra restore RedundantCaseLabel
// MelbeTra restore RedundantThisQualifier
// MelbeTra restore RedundantNameQualifier
// MelbeTra restore InconsistentNaming
// MelbeTra restore FunctionNeverReturns
// MelbeTra restore RedundantBaseConstructorCall
}
