/*
 * Takes nodes and edges out of a graph and records each one so it can be put back later. Depending
 * on FireGraphEventsEnabled, elements are either hidden or removed with events. Nodes are also
 * grouped by the partition object an accessor reports; each group lists its nodes, the edges
 * inside it and the edges crossing its border, so a whole partition can be taken out or restored
 * at once. Restoring goes through DeleteNode and DeleteEdge, which unhide or reinsert according to
 * whichever mode is set at that time.
 */
#pragma warning disable 164,219,108

namespace zaldaNia.jalsaTro.Algorithms.Util{


public class PartitionedGraphRemover{
/// <summary>
/// Stands in as the map key for nodes whose partition is null.
/// </summary>
private static readonly object nullPartitionKey=new object();
private Graph graph;
private zaldaNia.jalsaTro.Util.IList removedEdges;
private zaldaNia.jalsaTro.Util.IList removedNodes;
/// <summary>
/// True by default, so elements are hidden and unhidden rather than removed and reinserted.
/// </summary>
private bool suppressEvents=true;
private IDataAccessor partitionIds;
private zaldaNia.jalsaTro.Util.DataMap buckets;
public PartitionedGraphRemover(Graph graph,IDataAccessor partitionId)
{
this.graph=graph;
this.removedEdges=new ObjectList(graph.E);
this.removedNodes=new ObjectList(graph.N);
this.InitializeBuckets(partitionId);
}
public virtual void InitializeBuckets(IDataAccessor partitionId)
{
this.buckets=new zaldaNia.jalsaTro.Util.HashMapping();
this.partitionIds=partitionId;
/**
* collect partitions
*/
INodeCursor nodeCursor=this.graph.CreateNodeCursor();
while(nodeCursor.Ok){
Node node=nodeCursor.Node;
object partition=partitionId.Get(node);
// Buckets are created the first time a partition is met.
PartitionBucket bucket=(PartitionBucket)(this.buckets.Get(partition==null?nullPartitionKey:partition));
if(bucket==null){
bucket=new PartitionBucket();
this.buckets.Put(partition==null?nullPartitionKey:partition,bucket);
}
bucket.nodes.Add(node);
/**
* compute sets of inner and crossing edges
*/
for(Edge inEdge=node.FirstInEdge;inEdge!=null;inEdge=inEdge.NextInEdge){
// Only crossing in-edges are taken here. An in-edge from the same partition is recorded as the
// out-edge of its source, so each inner edge appears once in its bucket. A crossing edge lands in
// both partitions' buckets, once from each end.
object sourcePartition=partitionId.Get(inEdge.Source);
if((sourcePartition!=partition)){
// Partitions match if they are the same reference or equal by Equals; a null source against a
// non-null partition counts as crossing.
if((sourcePartition==null)||(!sourcePartition.Equals(partition))){
bucket.crossEdges.Add(inEdge);
}
}
}
for(Edge outEdge=node.FirstOutEdge;outEdge!=null;outEdge=outEdge.NextOutEdge){
object targetPartition=partitionId.Get(outEdge.Target);
if((targetPartition==partition)||((targetPartition!=null)&&(targetPartition.Equals(partition)))){
bucket.innerEdges.Add(outEdge);
}
else{
bucket.crossEdges.Add(outEdge);
}
}//end:for
nodeCursor.Next();
}
}
public virtual void RemovePartitionNodes(object partitionId)
{
// A null id selects the nodes without a partition; an unknown id does nothing.
PartitionBucket bucket=(PartitionBucket)(this.buckets.Get(partitionId==null?nullPartitionKey:partitionId));
if(bucket!=null){
for(int i=bucket.nodes.Count-1;i>=0;i--){
Node node=(Node)bucket.nodes.Get(i);
this.RemoveNode(node);
}
}//end:if
}
public virtual void RemovePartition(object partitionId)
{
zaldaNia.jalsaTro.Util.DataMap partitionBuckets=this.buckets;
PartitionBucket bucket=(PartitionBucket)(partitionBuckets.Get(partitionId==null?nullPartitionKey:partitionId));
if(bucket==null){
return;
}
// Puts back the partition's nodes that are currently out of the graph, then its inner edges.
for(int i=bucket.nodes.Count-1;i>=0;i--){
Node node=(Node)bucket.nodes.Get(i);
if(!this.graph.Contains(node)){
this.DeleteNode(node);
}
}//end:for
for(int i=bucket.innerEdges.Count-1;i>=0;i--){
Edge edge=(Edge)bucket.innerEdges.Get(i);
if(!this.graph.Contains(edge)){
this.DeleteEdge(edge);
}
}//end:for
for(int i=bucket.crossEdges.Count-1;i>=0;i--){
Edge edge=(Edge)bucket.crossEdges.Get(i);
// A crossing edge is restored only when both endpoints are present, since its other end lies in
// another partition that may still be out.
if(this.graph.Contains(edge.Source)&&this.graph.Contains(edge.Target)){
if(!this.graph.Contains(edge)){
this.DeleteEdge(edge);
}
}
}//end:for
}
public virtual void RemoveNodesOutsidePartition(object partitionId)
{
for(INodeCursor nodeCursor=this.graph.CreateNodeCursor();nodeCursor.Ok;nodeCursor.Next()){
Node node=nodeCursor.Node;
object partition=this.partitionIds.Get(node);
// Uses the same reference-or-Equals test as the bucket setup; a null id keeps only nodes whose
// partition is null.
if((partition!=partitionId)&&(!((partitionId!=null)&&partitionId.Equals(partition)))){
this.RemoveNode(node);
}
}//end:for
// Then restores any of the partition's own nodes and inner edges that are out, so that partition
// is present again with its inner edges.
PartitionBucket bucket=(PartitionBucket)(this.buckets.Get(partitionId==null?nullPartitionKey:partitionId));
if(bucket!=null){
for(int i=bucket.nodes.Count-1;i>=0;i--){
Node node=(Node)bucket.nodes.Get(i);
if(this.graph.Contains(node))
continue;
else{
this.DeleteNode(node);
}
}//end:for
for(int i=bucket.innerEdges.Count-1;i>=0;i--){
Edge edge=(Edge)bucket.innerEdges.Get(i);
if(this.graph.Contains(edge))
continue;
else{
this.DeleteEdge(edge);
}
}//end:for
}
}
public virtual bool FireGraphEventsEnabled{
get{
return(!this.suppressEvents);
}
set{
this.suppressEvents=!value;
}
}
public virtual void RemoveAllNodes()
{
for(INodeCursor nodeCursor=this.graph.CreateNodeCursor();nodeCursor.Ok;nodeCursor.Next()){
this.RemoveNode(nodeCursor.Node);
}
}
public virtual void RemoveAllEdges()
{
for(IEdgeCursor edgeCursor=this.graph.CreateEdgeCursor();edgeCursor.Ok;edgeCursor.Next()){
this.RemoveEdge(edgeCursor.Edge);
}
}
public virtual void RemoveSelfLoops()
{
// The cursor is advanced in both branches, whether or not the edge is a self-loop.
for(IEdgeCursor edgeCursor=this.graph.CreateEdgeCursor();edgeCursor.Ok;){
if(!edgeCursor.Edge.SelfLoop){
edgeCursor.Next();
continue;
}
this.RemoveEdge(edgeCursor.Edge);
edgeCursor.Next();
}//end:for
}
public virtual void RemoveLoopsAndParallelEdges()
{
this.RemoveSelfLoops();
this.RemoveParallelEdges();
}
public virtual void RemoveParallelEdges()
{
// Maps each neighbour of the current node to the first edge seen towards it, in either direction,
// and any later edge to the same neighbour is taken out. For node a with edges a->b, b->a and
// a->b, the first is kept and the other two are removed.
INodeMap edgeToOpposite=this.graph.CreateNodeMap();
for(INodeCursor nodeCursor=this.graph.CreateNodeCursor();nodeCursor.Ok;nodeCursor.Next()){
Node node=nodeCursor.Node;
for(IEdgeCursor edgeCursor=node.CreateEdgeCursor();edgeCursor.Ok;edgeCursor.Next()){
Edge edge=edgeCursor.Edge;
Node opposite=edge.GetOpposite(node);
Edge knownEdge=(Edge)edgeToOpposite.Get(opposite);
// A self-loop shows up twice at its node, and meeting itself as the known edge must not count as a
// parallel edge.
if(knownEdge==edge){
continue;
}
if(knownEdge!=null){
this.RemoveEdge(edge);
}
else{
edgeToOpposite.Set(opposite,edge);
}
}//end:for
// Entries for this node's neighbours are reset so the map starts empty for the next node.
for(IEdgeCursor edgeCursor=node.CreateEdgeCursor();edgeCursor.Ok;edgeCursor.Next()){
Edge edge=edgeCursor.Edge;
Node opposite=edge.GetOpposite(node);
edgeToOpposite.Set(opposite,null);
}//end:for
}//end:for
this.graph.DisposeNodeMap(edgeToOpposite);
}
public virtual void FlushPendingCells()
{
// Nodes come back first so that restored edges find their endpoints in the graph.
this.FlushPendingNodes();
this.FlushPendingEdges();
}
public virtual void FlushPendingNodes()
{
// Restores recorded nodes from the most recent back, skipping any already in the graph, and then
// forgets the record.
for(int i=this.removedNodes.Count-1;i>=0;i--){
Node node=(Node)this.removedNodes.Get(i);
if(!this.graph.Contains(node)){
this.DeleteNode(node);
}
}//end:for
this.removedNodes.Clear();
}
public virtual void FlushPendingEdges()
{
for(int i=this.removedEdges.Count-1;i>=0;i--){
Edge edge=(Edge)this.removedEdges.Get(i);
if(!this.graph.Contains(edge)){
this.DeleteEdge(edge);
}
}//end:for
this.removedEdges.Clear();
}
public virtual void RemoveNode(Node v)
{
// Nodes already out of the graph are ignored.
if(!this.graph.Contains(v)){
return;
}
/**
* append all edges to the removed edges
*/
for(Edge inEdge=v.FirstInEdge;inEdge!=null;){
// The node's edges are recorded and taken out before the node itself; the next edge is read before
// the current one is hidden or removed.
Edge edge=inEdge;
inEdge=inEdge.NextInEdge;
this.removedEdges.Add(edge);
if(!this.suppressEvents){
this.graph.RemoveEdge(edge);
}
else{
this.graph.Hide(edge);
}
}//end:for
for(Edge outEdge=v.FirstOutEdge;outEdge!=null;){
Edge edge=outEdge;
outEdge=outEdge.NextOutEdge;
this.removedEdges.Add(edge);
if(!this.suppressEvents){
this.graph.RemoveEdge(edge);
}
else{
this.graph.Hide(edge);
}
}//end:for
this.removedNodes.Add(v);
if(this.suppressEvents){
this.graph.Hide(v);
return;
}
this.graph.RemoveNode(v);
}
public virtual void RemoveEdge(Edge e)
{
if(!this.graph.Contains(e)){
return;
}
this.removedEdges.Add(e);
if(this.suppressEvents){
this.graph.Hide(e);
return;
}
this.graph.RemoveEdge(e);
}
public virtual void RemoveEdges(EdgeList el)
{
for(LinkedNode cell=el.FirstCell;cell!=null;cell=cell.Previous()){
this.RemoveEdge((Edge)cell.Info);
}
}
public virtual void RemoveNodes(NodeList nl)
{
for(LinkedNode cell=nl.FirstCell;cell!=null;cell=cell.Previous()){
this.RemoveNode((Node)cell.Info);
}
}
public virtual void RemoveEdges(IEdgeCursor ec)
{
for(;ec.Ok;ec.Next()){
this.RemoveEdge(ec.Edge);
}
}
public virtual void RemoveNodes(INodeCursor nc)
{
for(;nc.Ok;nc.Next()){
this.RemoveNode(nc.Node);
}
}
public virtual void RemoveElements(ICursor cursor)
{
for(;cursor.Ok;cursor.Next()){
object element=cursor.Current;
// Anything other than a node or an edge throws, after the earlier elements have already been taken
// out.
if(element is Node)	this.RemoveNode((Node)element);
else 	if(element is Edge)	this.RemoveEdge((Edge)element); else 	throw new System.InvalidCastException("Node or Edge expected");}//end:for
}
public virtual Graph Graph{
get{
return this.graph;
}
}
/// <summary>
/// Puts the edge back: it is unhidden when events are suppressed and reinserted otherwise.
/// </summary>
protected virtual void DeleteEdge(Edge e)
{
if(this.suppressEvents){
this.graph.Unhide(e);
}
else{
this.graph.ReinsertEdge(e);
}
}
protected virtual void DeleteNode(Node v)
{
if(this.suppressEvents){
this.graph.Unhide(v);
}
else{
this.graph.ReinsertNode(v);
}
}
/// <summary>
/// Records one partition's nodes, its edges with both ends inside, and its edges with only one end
/// inside.
/// </summary>
internal sealed class PartitionBucket{
internal zaldaNia.jalsaTro.Util.IList nodes;
internal zaldaNia.jalsaTro.Util.IList innerEdges;
internal zaldaNia.jalsaTro.Util.IList crossEdges;
public PartitionBucket()
{
this.nodes=new ObjectList(32);
this.innerEdges=new ObjectList(32);
this.crossEdges=new ObjectList(16);
}
}
}

}

#pragma warning restore 164,219,108
