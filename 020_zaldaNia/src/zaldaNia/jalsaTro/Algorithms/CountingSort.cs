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

public sealed class CountingSort{
private CountingSort(){
}
/// <summary>
/// Orders all nodes by degree, smallest first, using the counting sort below.
/// </summary>
public static Node[] SortByDegree(Graph graph){
IDataAccessor d = new CountingSort.DegreeKeys();
return SortByKeys(graph, d);
}
/// <summary>
/// Keys must be non-negative ints; the counts array has maxKey + 1 slots, so a negative key fails
/// with an index error. The sort is stable: equal keys keep cursor order.
/// </summary>
public static Node[] SortByKeys(Graph graph, IDataAccessor keys){
int maxKey = 0;
Node[] result = new Node[graph.N];
for (INodeCursor h = graph.CreateNodeCursor(); h.Ok; h.Next()){
int q = keys.GetInt(h.Node);
if (q > maxKey){
maxKey = q;
}
}
int[] counts = new int[maxKey + 1];
for (INodeCursor w = graph.CreateNodeCursor(); w.Ok; w.Next()){
counts[keys.GetInt(w.Node)]++;
}
for (int i = 1; i < counts.Length; i++){
counts[i] += counts[i - 1];
}
// Shifts the prefix sums right by one so each slot holds the first result index for its key.
// Counts 2,1,3 give sums 2,3,6 and then starts 0,2,3.
for (int i = counts.Length - 1; i > 0; i--){
counts[i] = counts[i - 1];
}
counts[0] = 0;
for (INodeCursor al = graph.CreateNodeCursor(); al.Ok; al.Next()){
Node am = al.Node;
// The post-increment moves that key's next free slot forward, so equal keys fill consecutive
// positions.
result[counts[keys.GetInt(am)]++] = am;
}
return result;
}
private sealed class DegreeKeys:zaldaNia.jalsaTro.Algorithms.Util.DataAccessor{
public DegreeKeys(){
}
public override int GetInt(object o){
return ((Node)o).Degree;
}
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
