#pragma warning disable 164,219,108

namespace zaldaNia.jalsaTro.Algorithms.Util{
using Math = System.Math;
using zaldaNia.jalsaTro.Util;



/**
* Priority queue for nodes with integer values, based on buckets.
* <p>
* Each bucket holds the nodes of one value, and the buckets are kept
* in ascending order of their values.
*/
public class BucketNodePriorityQueue:IIntPriorityQueue{
/**
* The list cell of each node within its bucket.
*/
internal INodeMap nodeCells;
/**
* The list cell of the bucket that holds each node.
*/
internal INodeMap bucketCells;
/**
* The buckets in ascending order of their values.
*/
internal DoublyLinkedList buckets;
internal Graph graph;
/**
* the total number of nodes in the queue.
*/
internal int count;
public BucketNodePriorityQueue(Graph graph)
{
this.graph=graph;
this.nodeCells=graph.ekaggqcndrslh();
this.bucketCells=graph.ekaggqcndrslh();
// Bucket values run as consecutive integers with no gaps. Stepping to a neighbouring bucket and
// the scan in Add both rely on this.
this.buckets=new DoublyLinkedList();
this.count=0;
}
public BucketNodePriorityQueue(Graph graph,IDataAccessor intData,int minValue,int maxValue):this(graph,intData,minValue,maxValue,null){
}
public BucketNodePriorityQueue(Graph graph,IDataAccessor intData,int minValue,int maxValue,IDataAccessor wantedNodes):this(graph){
this.Initialize(intData,minValue,maxValue,wantedNodes);
}
internal virtual void Initialize(IDataAccessor intData,int minValue,int maxValue,IDataAccessor wantedNodes)
{
/**
* create new buckets
*/
NodeList[] newBuckets=new NodeList[maxValue-minValue+1];
for(int value=minValue;value<=maxValue;value++){
newBuckets[value-minValue]=new DegreeBucket(value);
}
/**
* store nodes into buckets
*/
for(INodeCursor nodeCursor=this.graph.oqjttplshogij();nodeCursor.Ok;nodeCursor.Next()){
Node node=nodeCursor.Node;
// A null wantedNodes takes every node.
if(wantedNodes==null||wantedNodes.GetBool(node)){
this.nodeCells.Set(node,newBuckets[intData.GetInt(node)-minValue].AddFirst(node));
this.count++;
}
}
// Buckets join the list only after they are filled, in ascending order, because each node's bucket
// cell exists only from then on.
for(int i=0;i<newBuckets.Length;i++){
LinkedNode bucketCell=this.buckets.AddLast(newBuckets[i]);
for(INodeCursor nodeCursor=newBuckets[i].Nodes();nodeCursor.Ok;nodeCursor.Next()){
this.bucketCells.Set(nodeCursor.Node,bucketCell);
}
}//end:for
}
/**
* Remove all references and free up memory.
*/
public virtual void Dispose()
{
this.graph.olrqiaqbmqbflh(this.bucketCells);
this.graph.olrqiaqbmqbflh(this.nodeCells);
}
/**
* Empty checker method.
* @return true if there are no nodes in the queue.
*/
public virtual bool Empty{
get{
return this.count==0;
}
}
/**
* Checks, if a node is in the queue.
* @param v the node being checked.
* @return true if the node has been found
*/
public virtual bool Contains(Node v)
{
return (this.bucketCells.Get(v)!=null);
}
/**
* Returns size of the priority queue.
* @return the number of nodes in the priority queue
*/
public virtual int Size()
{
return this.count;
}
/**
* Insert a {@link y.base.Node} with the given value
* @param v the node to be inserted
* @param value the value of the added node
*/
public virtual void Add(Node v,int value)
{
this.count++;
DegreeBucket bucket;
if(this.buckets.Empty){
bucket=new DegreeBucket(value);
this.SetCells(this.buckets.AddFirst(bucket),bucket.AddLast(v),v);
return;
}
bucket=(DegreeBucket)this.buckets.First;
// Values below the first bucket add one empty bucket per integer in front. Example: first bucket 5
// and value 2 add buckets 4, 3 and 2.
if(bucket.GetDegree()>value){
for(;bucket.GetDegree()>value;){
bucket=new DegreeBucket(bucket.GetDegree()-1);
this.buckets.AddFirst(bucket);
}
this.SetCells(this.buckets.FirstCell,bucket.AddLast(v),v);
return;
}
bucket=(DegreeBucket)this.buckets.Last;
if(bucket.GetDegree()<value){
for(;bucket.GetDegree()<value;){
bucket=new DegreeBucket(bucket.GetDegree()+1);
this.buckets.AddLast(bucket);
}
this.SetCells(this.buckets.LastCell,bucket.AddLast(v),v);
return;
}
// Here the value lies within the range, so with no gaps the scan finds its bucket.
LinkedNode cell=this.buckets.FirstCell;
for(;cell!=null;cell=cell.Previous()){
bucket=(DegreeBucket)cell.Info;
if(bucket.GetDegree()==value){
break;
}
}//end:for
this.SetCells(cell,bucket.AddLast(v),v);
}
private void SetCells(LinkedNode bucketCell,LinkedNode nodeCell,Node node)
{
this.bucketCells.Set(node,bucketCell);
this.nodeCells.Set(node,nodeCell);
}
/// <summary>
/// Moves one bucket per step, so the cost grows with the difference. A value not below the current
/// one changes nothing. Example: 7 to 4 takes three moves.
/// </summary>
public virtual void DecreasePriority(Node v,int value)
{
LinkedNode bucketCell=(LinkedNode)(this.bucketCells.Get(v));
DegreeBucket bucket=(DegreeBucket)bucketCell.Info;
int current=bucket.GetDegree();
for(;value<current;current--){
this.MoveToPreviousBucket(v);
}
}
public virtual int GetPriority(Node v)
{
LinkedNode bucketCell=(LinkedNode)(this.bucketCells.Get(v));
DegreeBucket bucket=(DegreeBucket)bucketCell.Info;
return (bucket.GetDegree());
}
/// <summary>
/// Steps upward the same way; a value not above the current one changes nothing.
/// </summary>
public virtual void IncreaseKey(Node v,int value)
{
LinkedNode bucketCell=(LinkedNode)(this.bucketCells.Get(v));
DegreeBucket bucket=(DegreeBucket)bucketCell.Info;
int current=bucket.GetDegree();
for(;value>current;current++){
this.MoveToNextBucket(v);
}
}
/**
* Returns {@link y.base.Node} with minimum value.
* @return the node with minimum value
*/
public virtual Node Min{
get{
// Empty buckets at the front are dropped, which leaves no gap inside the range.
while(((NodeList)(this.buckets.First)).Empty){
this.buckets.Pop();
}
return ((NodeList)(this.buckets.First)).ohnbgtn();
}
}
/**
* Removes all nodes.
*/
public virtual void Clear()
{
for(INodeCursor nodeCursor=this.graph.oqjttplshogij();nodeCursor.Ok;nodeCursor.Next()){
this.SetCells(null,null,nodeCursor.Node);
}
this.buckets.Clear();
this.count=0;
}
/**
* Removes a Node.
* @param v Node to be removed
*/
public virtual void Remove(Node v)
{
// v must be queued, otherwise bucketCell is null and reading Info throws. The bucket stays even
// when emptied, so values remain consecutive.
LinkedNode nodeCell=(LinkedNode)(this.nodeCells.Get(v));
LinkedNode bucketCell=(LinkedNode)(this.bucketCells.Get(v));
this.nodeCells.Set(v,null);
this.bucketCells.Set(v,null);
NodeList bucket=(NodeList)bucketCell.Info;
bucket.RemoveCell(nodeCell);
this.count--;
}
/**
* Retrieve and remove the Node with minimum value.
* @return Node with minimum value.
*/
public virtual Node RemoveMin()
{
return (this.PopMin());
}
public virtual Node PopMin()
{
while(((NodeList)(this.buckets.First)).Empty){
this.buckets.Pop();
}
this.count--;
Node node=((NodeList)(this.buckets.First)).ohnbgtn();
this.bucketCells.Set(node,null);
this.nodeCells.Set(node,null);
return node;
}
public virtual Node PopMax()
{
for(;((NodeList)(this.buckets.Last)).Empty;){
this.buckets.RemoveLast();
}
this.count--;
Node node=((NodeList)(this.buckets.Last)).ohnbgtn();
this.bucketCells.Set(node,null);
this.nodeCells.Set(node,null);
return node;
}
/**
* Increases the value of v by one.
* @param v Node to be increased.
*/
public virtual void MoveToNextBucket(Node v)
{
LinkedNode nodeCell=(LinkedNode)(this.nodeCells.Get(v));
LinkedNode bucketCell=(LinkedNode)(this.bucketCells.Get(v));
DegreeBucket bucket=(DegreeBucket)bucketCell.Info;
NodeList targetBucket=null;
// Previous() reaches the bucket of the next higher value. Without one, a bucket for value+1 is
// appended.
LinkedNode followingCell=bucketCell.Previous();
if(followingCell==null){
targetBucket=new DegreeBucket(bucket.GetDegree()+1);
this.bucketCells.Set(v,this.buckets.AddLast(targetBucket));
}
else{
targetBucket=(NodeList)followingCell.Info;
this.bucketCells.Set(v,followingCell);
}
bucket.RemoveCell(nodeCell);
this.nodeCells.Set(v,targetBucket.AddFirst(v));
}
/**
* Decreases the value of v by one.
* @param v Node to be decreased.
*/
public virtual void MoveToPreviousBucket(Node v)
{
LinkedNode nodeCell=(LinkedNode)(this.nodeCells.Get(v));
LinkedNode bucketCell=(LinkedNode)(this.bucketCells.Get(v));
DegreeBucket bucket=(DegreeBucket)bucketCell.Info;
NodeList targetBucket=null;
// Next() reaches the bucket of the next lower value. Without one, a bucket for value-1 is
// prepended.
LinkedNode precedingCell=bucketCell.Next();
if(precedingCell==null){
targetBucket=new DegreeBucket(bucket.GetDegree()-1);
this.bucketCells.Set(v,this.buckets.AddFirst(targetBucket));
}
else{
targetBucket=(NodeList)precedingCell.Info;
this.bucketCells.Set(v,precedingCell);
}
bucket.RemoveCell(nodeCell);
this.nodeCells.Set(v,targetBucket.AddFirst(v));
}
internal static int MaxDegree(Graph graph)
{
// Starts at 1, so the result is at least 1 even for an empty graph or isolated nodes.
int maxDegree=1;
for(INodeCursor nodeCursor=graph.oqjttplshogij();nodeCursor.Ok;nodeCursor.Next()){
maxDegree=Math.Max(maxDegree,nodeCursor.Node.Degree);
}//end:for
return maxDegree;
}
/// <summary>
/// Gives every node its degree as its value and marks every node as wanted.
/// </summary>
internal class NodeDegreeProvider:DataAccessor{
public override int GetInt(object o)
{
return ((Node)o).Degree;
}
public override bool GetBool(object o)
{
return true;
}
}
internal class DegreeBucket:NodeList{
internal int degree;
internal DegreeBucket(int degree)
{
this.degree=degree;
}
internal virtual int GetDegree()
{
return this.degree;
}
}
}

}

#pragma warning restore 164,219,108
