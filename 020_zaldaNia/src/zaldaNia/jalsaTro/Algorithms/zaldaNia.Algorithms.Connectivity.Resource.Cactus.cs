/*
 * Works on directed acyclic graphs. Nodes are numbered by a topological sort, and a cyclic graph
 * throws an exception. The ordered nodes are split into edge-linked chains. A chain reachability
 * table then adds an edge from each node to every node it reaches. Per-node reachability rows find
 * edges implied by longer paths, and those edges are removed or reported. Other routines rewire
 * the graph into chain paths or find back edges by DFS numbering.
 */
using System;
using System.Collections.Generic;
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

public class Transitivity{
static void ReverseEdges(Graph graph, EdgeList addedEdges){
if (addedEdges == null){
addedEdges = new EdgeList();
}
int[] order = new int[graph.NodeCount];
int[]compnumbers = new int[graph.NodeCount];
Dfs dfs = new NumberingDfs(order, compnumbers);
dfs.DirectedMode = true;
dfs.Start(graph);
for (catmolopqhi it = graph.ogaojdoselrcr(); it.Ok; it.Next()){
Edge edge = it.Edge;
int u = edge.Source.Index;
int v = edge.Target.Index;
// Only an edge from a node discovered later to one finished later survives both tests; that is a
// back edge to a DFS ancestor. If addedEdges is null, a local list replaces it, and the caller
// never sees it.
if (order[u] <= order[v]){
continue;
}
if (compnumbers[u] >= compnumbers[v]){
continue;
}
addedEdges.Add(edge);
graph.hpip(edge);
}
}
private sealed class NumberingDfs: Dfs{
private readonly int[] dfsNumbers;
private readonly int[] compNumbers;
public NumberingDfs(int[] dfsNumbers, int[] compNumbers){
this.dfsNumbers = dfsNumbers;
this.compNumbers = compNumbers;
}
protected override void bmappsjss(Node node, int dfsNumber, int compNumber){
this.dfsNumbers[node.Index] = dfsNumber;
this.compNumbers[node.Index] = compNumber;
}
}
static bool MakeSrcSnkArborescence(Graph graph){
int[] incomings = Incomings(graph);
if (incomings.Length == 0){
return false;
}
NodeList forest = TopologicalSort.NodesInOrder(graph, incomings);
DoublyLinkedList trees = new DoublyLinkedList();
Trees(forest, trees);
NodeList[] arbtrees = new NodeList[trees.Count];
trees.ToArray(arbtrees);
// All edges are removed, then each chain becomes a path in its list order. The method returns
// false only for a graph with no nodes.
for (catmolopqhi it = graph.ogaojdoselrcr(); it.Ok; it.Next()){
graph.RemoveEdge(it.Edge);
}
for (int i = 0; i < arbtrees.Length; i++){
INodeCursor nc = arbtrees[i].Nodes();
Node target = nc.Node;
nc.Next();
while (nc.Ok){
Node source = target;
target = nc.Node;
graph.CreateEdge(source, target);
nc.Next();
}
}
return true;
}
public static void AddComponentEdges(Graph graph){
AddComponentEdges(graph, null);
}
public static void AddComponentEdges(Graph graph, EdgeList addedEdges){
int[] incomings = Incomings(graph);
NodeList forest = TopologicalSort.NodesInOrder(graph, incomings);
DoublyLinkedList trees = new DoublyLinkedList();
Trees(forest, trees);
NodeList[] arbtrees = new NodeList[trees.Count];
trees.ToArray(arbtrees);
// mro[i][s] holds the lowest topological number in chain i that is reachable from the node
// numbered s. It is int.MaxValue when nothing in chain i is reachable.
int[][] mro = Reachability(arbtrees, TopologicalSort.NodesInOrder(graph, incomings), incomings);
for (INodeCursor nu = graph.oqjttplshogij(); nu.Ok; nu.Next()){
Node u = nu.Node;
int su = incomings[u.Index];
for (int i = 0; i < arbtrees.Length; i++){
for (INodeCursor nv = arbtrees[i].Nodes(); nv.Ok; nv.Next()){
Node v = nv.Node;
// Consecutive chain nodes are joined by edges found in Trees, so reaching number m in a chain
// reaches every later node in it. For example, mro[i][su]=5 admits chain nodes 5 and 7 but not 2.
// Self loops and existing edges are skipped.
if (mro[i][su] > incomings[v.Index]){
continue;
}
if (u == v){
continue;
}
if (graph.ContainsEdge(u, v)){
continue;
}
Edge newEdge = graph.CreateEdge(u, v);
if (addedEdges != null){
addedEdges.Add(newEdge);
}
}
}
}
}
public static void RemoveTransitiveEdges(Graph graph){
RemoveTransitiveEdges(graph, null);
}
public static void RemoveTransitiveEdges(Graph graph, EdgeList transitiveEdges){
int[] incomings = Incomings(graph);
NodeList forest = TopologicalSort.NodesInOrder(graph, incomings);
Node[] topsort = forest.ffstdrnpiek();
int n = incomings.Length;
bool[][] p = (bool[][])ArrayFactory.a(typeof(bool), n, n);
bool[] seen = new bool[n];
bool[] added = (transitiveEdges != null)
? new bool[graph.E]
: null;
// Rows are filled from the last position back, so every successor's row is finished first. p[i][k]
// marks that position i reaches position k, and each position reaches itself.
for (int i = n - 1; i >= 0; i--){
for (int l = 0; l < n; l++){
p[i][l] = false;
}
p[i][i] = true;
seen[i] = true;
Node u = topsort[i];
for (Edge e = u.FirstOutEdge; e != null; e = e.NextOutEdge){
Node v = e.Target;
int j = incomings[v.Index];
// A seen target was reached through an earlier row, and that row already holds its whole row.
// Otherwise its row is merged from j onward, because reachable nodes never sit earlier.
if (!seen[j]){
for (int k = j; k < n; k++){
if (!p[j][k]){
continue;
}
if (seen[k]){
continue;
}
seen[k] = true;
p[i][k] = true;
}
}
// Edge u->v is implied if some l strictly between them is reached from u and reaches v. For
// example, with 0->1, 1->2 and 0->2, edge 0->2 is flagged through l=1. p[i] holds only what
// earlier out-edges reached.
for (int l = i + 1; l < j; l++){
if (!p[i][l]){
continue;
}
if (!p[l][j]){
continue;
}
if (transitiveEdges == null){
// Every parallel u->v edge is handled, scanning whichever of u's out-list and v's in-list is
// shorter.
if (v.InDegree >= u.OutDegree){
for (Edge f = u.FirstOutEdge; f != null; f = f.NextOutEdge){
if (f.Target != v) continue;
graph.RemoveEdge(f);
}
} else {
for (Edge f = v.FirstInEdge; f != null; f = f.NextInEdge){
if (f.Source != u) continue;
graph.RemoveEdge(f);
}
}
} else {
if (v.InDegree >= u.OutDegree){
for (Edge f = u.FirstOutEdge; f != null; f = f.NextOutEdge){
if (f.Target != v) continue;
// Several values of l can flag the same edge, so added keeps each edge Index listed once.
if (added[f.Index]){
continue;
}
added[f.Index] = true;
transitiveEdges.Add(f);
}
} else {
for (Edge f = v.FirstInEdge; f != null; f = f.NextInEdge){
if (f.Source != u) continue;
if (added[f.Index]){
continue;
}
added[f.Index] = true;
transitiveEdges.Add(f);
}
}
}
}
}
// Clearing the marks this row set leaves seen all false for the next position.
for (int k = i; k < n; k++){
if (p[i][k]){
seen[k] = false;
}
}
}
}
static void Trees(NodeList forestbuilder, DoublyLinkedList trees){
while (true){
if (forestbuilder.Empty){
break;
}
NodeList tree = new NodeList();
// Takes the earliest remaining node, then appends, in list order, each node the chain end has an
// edge to. Every node lands in exactly one chain.
Node first = forestbuilder.FirstNode();
forestbuilder.Remove(first);
tree.Add(first);
for (INodeCursor it = forestbuilder.Nodes(); it.Ok; it.Next()){
Node reacheable = it.Node;
if (first.FindEdgeTo(reacheable) == null){
continue;
}
forestbuilder.Remove(reacheable);
tree.Add(reacheable);
first = reacheable;
}
trees.Add(tree);
}
}
static int[][] Reachability(NodeList[] arbs, NodeList forest, int[] incomings){
int[] arbindex = new int[incomings.Length];
for (int i = 0; i < arbs.Length; ++i){
for (INodeCursor it = arbs[i].Nodes(); it.Ok; it.Next()){
arbindex[incomings[it.Node.Index]] = i;
}
}
int[][] mro = (int[][])ArrayFactory.a(typeof(int), arbs.Length, arbindex.Length);
for (int i = 0; i < arbs.Length; ++i){
for (int j = 0; j < arbindex.Length; ++j){
mro[i][j] = int.MaxValue;
}
}
INodeCursor cursor = forest.Nodes();
// Positions are visited in reverse, so successors come first. Each chain's minimum is taken over
// the targets, and the node's own chain gets its own number, which no successor undercuts.
for (cursor.SeekToEnd(); cursor.Ok; cursor.Previous2()){
int j = incomings[cursor.Node.Index];
for (catmolopqhi inter = cursor.Node.CreateOutEdgeCursor(); inter.Ok; inter.Next()){
int gd = incomings[inter.Edge.Target.Index];
if (gd > mro[arbindex[gd]][gd]){
continue;
}
for (int i = 0; i < arbs.Length; ++i){
mro[i][j] = System.Math.Min(mro[i][j], mro[i][gd]);
}
}
mro[arbindex[j]][j] = j;
}
return mro;
}
static int[] Incomings(Graph graph){
int[] result;
result = new int[graph.NodeCount];
bool success;
// IsAcyclic fills result, and the other routines use it as each node's topological position by
// Index.
success = TopologicalSort.IsAcyclic(graph, result);
if (!success){
throw new ClusteringArgumentException("Graph must be acyclic for this operation");
}
graph.oceqaigae(null, zaldaNia.jalsaTro.Algorithms.Util.SortHelper.CreateTargetIntComparer(zaldaNia.jalsaTro.Algorithms.Util.MapFactory.psrleddtfjntnehiad(result)));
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
