/*
 * Collects layout constraints that name nodes by id and applies them to a layout modifier for a
 * graph. Each Add method checks its arguments, splits axis 2 into axes 0 and 1 where that is
 * allowed, and stores an IConstraint. Apply builds an id-to-node map from the graph, runs every
 * stored constraint in order, then prepares the modifier and passes edge directedness. Constraints
 * map their axes, node lists and coordinates through the graph's layout orientation, which is read
 * at the start of Apply and cleared at its end. ExtendedConstraintFactory adds shape and
 * pair-distance collections that are turned into graph data on request.
 */
using System;
using System.Collections.Generic;
using zaldaNia.Algorithms;
using zaldaNia.Layout;

namespace qAP9 {
/// <summary>
/// Both collectors are created on first use. With none added, GetShapeConstraints returns null and
/// GetPairDistances returns an empty lqaY.
/// </summary>
internal class ExtendedConstraintFactory : ConstraintFactory
{
private ShapeConstraintCollector shapeConstraints;
private PairDistanceCollector pairDistances;
internal virtual void AddShapeConstraint(IList<object> nodes, kVKC shape)
{
if (shapeConstraints == null)
shapeConstraints = new ShapeConstraintCollector(this);
shapeConstraints.Add(nodes, shape);
}
internal virtual void AddPairDistance(object source, object target, double distance)
{
if (pairDistances == null)
pairDistances = new PairDistanceCollector(this);
pairDistances.Add(source, target, distance);
}
/// <summary>
/// The orientation lookup inside Create reads the graph stored by the last Apply, not the graph
/// passed here, so Apply must have run first.
/// </summary>
internal virtual IDataProvider GetShapeConstraints(LqyC graph)
{
if (shapeConstraints == null)
return null;
return shapeConstraints.Create(graph);
}
internal virtual lqaY GetPairDistances(LqyC graph)
{
if (pairDistances == null)
return new lqaY();
return pairDistances.Create(graph);
}
/// <summary>
/// Builds the same map as Apply. Ids come from the graph's ElHJ.FlHK provider, or else each node is
/// its own id. When two nodes share an id, the later one wins.
/// </summary>
internal void InitializeIdMapping(LqyC graph)
{
idProvider = GetIdProvider(graph);
nodesById = new Bqwq();
gqJh e = graph.Vjbm();
while (e.vj5N())
{
rAp6 node = e.qjnJ;
nodesById[idProvider.Get(node)] = node;
e.fj57();
}
}
private class ShapeConstraintCollector
{
private readonly Bqwq nodesByShape;
private readonly lqaY shapes;
private readonly ExtendedConstraintFactory factory;
internal ShapeConstraintCollector(ExtendedConstraintFactory plugin)
{
factory = plugin;
shapes = new lqaY();
nodesByShape = new Bqwq();
}
/// <summary>
/// Adding the same shape again replaces its node list, yet the shape is appended to shapes once
/// more. Create then visits it twice, both times with the newest list.
/// </summary>
internal virtual void Add(IList<object> nodes, kVKC shape)
{
nodesByShape[shape] = nodes;
shapes.a(shape);
}
internal virtual NqCc Create(LqyC graph)
{
factory.InitializeIdMapping(graph);
factory.InitializeOrientation();
NqCc list = uhOT.chOk();
for (int i = 0; i < shapes.a(); i++)
{
kVKC pos = (kVKC) shapes.b(i);
IList<object> nodes = (IList<object>) nodesByShape[pos];
// When QjNh() holds on the orientation data, the shape is transposed before it is assigned to the
// nodes.
if (factory.orientationData != null && factory.orientationData.QjNh())
pos = Transpose(pos);
IIterator enumerator = mqf8.c<object>(nodes);
while (enumerator.HasNext())
{
list.Set(factory.GetNode(enumerator.Next()), pos);
}
}
// Clears the orientation again, so calls outside Apply start from orientation 0.
factory.ResetOrientation();
return list;
}
/// <summary>
/// For HVK8 shapes whose d() is 1 or 2, the c() value is replaced by its reciprocal; every other
/// shape is returned unchanged. Example: a c() of 2 becomes 0.5.
/// </summary>
private kVKC Transpose(kVKC shape)
{
if ((object) shape is kVKC.HVK8)
{
switch (shape.d())
{
case 1:
{
kVKC.KVKZ ratioShape = (kVKC.KVKZ) (object) shape;
return kVKC.a(ratioShape.a(), 1.0 / ratioShape.c());
}
case 2:
{
kVKC.aVKw aspectShape = (kVKC.aVKw) (object) shape;
return kVKC.a(1.0 / aspectShape.c());
}
}
return shape;
}
return shape;
}
}
private class PairDistanceCollector
{
internal List<DistancePair> pairs;
private readonly ExtendedConstraintFactory factory;
internal virtual void Add(object source, object target, double distance)
{
pairs.Add(new DistancePair(source, target, distance));
}
/// <summary>
/// Pairs are stored by id and resolved to nodes only here, so the ids must match the id mapping of
/// the graph passed in.
/// </summary>
internal lqaY Create(LqyC graph)
{
factory.InitializeIdMapping(graph);
lqaY list = new lqaY();
for (int i = 0; i < pairs.Count; i++)
{
DistancePair pair = pairs[i];
rAp6 node = factory.GetNode(pair.First);
rAp6 target = factory.GetNode(pair.Second);
list.a(new nVxT.dV58(node, target, pair.Distance));
}
return list;
}
public PairDistanceCollector(ExtendedConstraintFactory plugin)
{
factory = plugin;
pairs = new List<DistancePair>();
}
}
private class DistancePair
{
internal readonly object First;
internal readonly object Second;
internal readonly double Distance;
internal DistancePair(object node1, object node2, double distance)
{
First = node1;
Second = node2;
Distance = distance;
}
}
}
internal class ConstraintFactory
{
private LqyC graph;
private readonly lqaY constraints;
protected IDataProvider idProvider;
/// <summary>
/// Caches the mapping of unique IDs to the actual nodes.
/// </summary>
protected Bqwq nodesById;
/// <summary>
/// Holds a value from 0 to 3 taken from the orientation data's JjMQ. It is 0 when there is no such
/// data, and again after ResetOrientation.
/// </summary>
private sbyte orientation;
protected zAM9 orientationData;
public ConstraintFactory()
{
constraints = new lqaY();
}
/// <summary>
/// Without stored constraints the id map is not built, but the modifier is still prepared, given
/// edge directedness and passed KjWR(true).
/// </summary>
public virtual void Apply(LqyC graph, RVdK modifier)
{
this.graph = graph;
InitializeOrientation();
if (HasConstraints())
{
idProvider = GetIdProvider(graph);
nodesById = new Bqwq();
gqJh e = graph.Vjbm();
while (e.vj5N())
{
rAp6 node = e.qjnJ;
nodesById[idProvider.Get(node)] = node;
e.fj57();
}
int i = 0;
// Constraints are applied in the order they were added. Each resolves its ids through the map
// built just above.
while (i < constraints.a())
{
((IConstraint) constraints.b(i)).ApplyTo(modifier);
i++;
}
}
PrepareModifier(modifier);
ApplyEdgeDirectedness(modifier);
modifier.KjWR(true);
ResetOrientation();
}
/// <summary>
/// Reads from the graph field set by Apply, so that field must already be set when this runs.
/// </summary>
protected internal virtual void InitializeOrientation()
{
IDataProvider oplData = graph.ijb7(OrientationDpKey);
if (oplData != null)
orientationData = (zAM9) oplData.Get(graph);
else
orientationData = null;
if (orientationData != null)
{
orientation = (sbyte) orientationData.JjMQ;
return;
}
orientation = 0;
}
/// <summary>
/// Changes the supplied point depending on the current layout orientation.
/// </summary>
/// <param name="point">The point in "normal" coordinates.</param>
/// <returns>The transformed point for the current orientation.</returns>
internal fhpl TransformPoint(fhpl point)
{
// Without mirroring (no data, or MjNR false) the cases rotate the point: 1 maps (x, y) to (-y, x),
// 2 to (-x, -y), and 3 to (y, -x). Example: orientation 1 turns (2, 5) into (-5, 2).
if (orientationData == null || !orientationData.MjNR((YqQ4) orientation))
{
switch (orientation)
{
case 0:
return point;
case 3:
return new fhpl(point.Y, - point.X);
case 2:
return new fhpl(- point.X, - point.Y);
case 1:
return new fhpl(- point.Y, point.X);
}
return point;
}
// When MjNR holds, each case also mirrors the point; orientation 1, for example, only swaps the
// two coordinates.
switch (orientation)
{
case 0:
return new fhpl(- point.rhp3, point.LhpO);
case 3:
return new fhpl(- point.Y, - point.X);
case 2:
return new fhpl(point.X, - point.Y);
case 1:
return new fhpl(point.Y, point.X);
}
return point;
}
private bool HasConstraints()
{
return constraints.a() > 0;
}
/// <summary>
/// Edge directedness is passed only when the graph has data under EdgeDirectednessDpKey.
/// </summary>
private void ApplyEdgeDirectedness(RVdK modifier)
{
IDataProvider list = graph.ijb7(EdgeDirectednessDpKey);
if (list != null)
modifier.ijWG(graph.kjac, list);
}
private void PrepareModifier(RVdK modifier)
{
modifier.BjWh();
}
/// <summary>
/// Specifies a maximum distance between two nodes. For axis 2 a constraint is created for each axis.
/// </summary>
public virtual void AddMaximumDistanceConstraint(object source, object target, double distance, sbyte axis)
{
this.CheckNonNegative(distance, "maximumDistance");
// Axis 2 stands for both axes and becomes one constraint for axis 0 and one for axis 1.
if (axis == 2)
{
AddMaximumDistanceConstraint(source, target, distance, (sbyte) 0);
AddMaximumDistanceConstraint(source, target, distance, (sbyte) 1);
return;
}
this.constraints.a(new MaximumDistanceConstraint(this, source, target, distance, axis));
}
public virtual void AddSizeConstraint(IList<object> nodes, double width, double height)
{
this.CheckNonNegative(width, "Width");
this.CheckNonNegative(height, "Height");
this.constraints.a(new SizeConstraint(this, nodes, width, height));
}
public virtual void AddAreaConstraint(IList<object> nodes, double x, double y, double width, double height)
{
this.CheckNonNegative(width, "Width");
this.CheckNonNegative(height, "Height");
this.constraints.a(new AreaConstraint(this, x, y, width, height, nodes));
}
public virtual void AddAxisConstraint(IList<object> nodes, sbyte axis)
{
if (axis == 2)
{
AddAxisConstraint(nodes, (sbyte) 0);
AddAxisConstraint(nodes, (sbyte) 1);
return;
}
this.constraints.a(new AxisConstraint(this, nodes, axis));
}
public virtual void AddMinimumDistanceConstraint(IList<object> sources, IList<object> targets, sbyte axis, double distance)
{
this.CheckNonNegative(distance, "Minimum distance");
if (axis == 2)
{
AddMinimumDistanceConstraint(sources, targets, (sbyte) 0, distance);
AddMinimumDistanceConstraint(sources, targets, (sbyte) 1, distance);
return;
}
this.constraints.a(new MinimumDistanceConstraint(this, axis, sources, targets, distance));
}
/// <summary>
/// Alignment, order and spacing accept only a single axis, so axis 2 throws ArgumentException.
/// </summary>
public virtual void AddAlignmentConstraint(IList<object> nodes, sbyte axis)
{
if (axis == 2)
throw new ArgumentException("Alignment constraints cannot be defined for both axes");
this.constraints.a(new AlignmentConstraint(this, axis, nodes));
}
public virtual void AddAlignmentRangeConstraint(IList<object> nodes, sbyte axis, double range)
{
this.CheckNonNegative(range, "Alignment range");
if (axis != 2)
{
if (range == 0.0)
AddAlignmentConstraint(nodes, axis);
this.constraints.a(new AlignmentRangeConstraint(this, axis, nodes, range));
return;
}
this.AddAlignmentRangeConstraint(nodes, (sbyte) 0, range);
this.AddAlignmentRangeConstraint(nodes, (sbyte) 1, range);
}
public virtual void AddStackingConstraint(IList<object> nodes, sbyte axis)
{
if (axis == 2)
{
AddStackingConstraint(nodes, (sbyte) 0);
AddStackingConstraint(nodes, (sbyte) 1);
return;
}
this.constraints.a(new StackingConstraint(this, axis, nodes));
}
public virtual void AddOrderConstraint(IList<object> nodes, sbyte axis)
{
if (axis == 2)
throw new ArgumentException("Alignment constraints cannot be defined for both axes");
this.constraints.a(new OrderConstraint(this, axis, nodes));
}
public virtual void AddSpacingConstraint(IList<object> nodes, sbyte axis, double distance)
{
this.CheckNonNegative(distance, "Distance");
if (axis == 2)
throw new ArgumentException("Alignment constraints cannot be defined for both axes");
this.constraints.a(new SpacingConstraint(this, axis, nodes, distance));
}
/// <summary>
/// NaN passes this check, because any comparison with NaN is false.
/// </summary>
private void CheckNonNegative(double value, string name)
{
if (value < 0.0)
throw new ArgumentException(name + " can not be negative");
}
/// <summary>
/// Works only after Apply or InitializeIdMapping has built the map; before that it throws
/// InvalidOperationException.
/// </summary>
protected internal virtual rAp6 GetNode(object id)
{
if (nodesById == null)
throw new InvalidOperationException("Cannot find corresponding layout graph node due to missing ID mapping");
if (idProvider == null)
throw new InvalidOperationException("Cannot find corresponding layout graph node due to missing ID mapping");
return (rAp6) nodesById[id];
}
/// <summary>
/// Ids that resolve to null are left out, so the result can be shorter than the input.
/// </summary>
internal Cqsf GetNodes(IList<object> ids)
{
Cqsf list = new Cqsf();
IIterator enumerator = mqf8.c<object>(ids);
while (enumerator.HasNext())
{
rAp6 node = GetNode(enumerator.Next());
if (node != null)
list.Add(node);
}
return list;
}
/// <summary>
/// Without id data on the graph, each node serves as its own id.
/// </summary>
protected static IDataProvider GetIdProvider(zaldaNia.Algorithms.Graph graph)
{
IDataProvider list = graph.ijb7(ElHJ.FlHK);
if (list != null)
return list;
return new IdentityProvider();
}
internal IList<object>[] OrderLists(IList<object> first, IList<object> second, bool swap)
{
IList<object> list;
IList<object> list2;
if (swap)
{
list = second;
list2 = first;
}
else
{
list = first;
list2 = second;
}
return new IList<object>[] { list, list2 };
}
/// <summary>
/// With swap set, axis 0 becomes 1 and any other value becomes 0.
/// </summary>
internal sbyte MapAxis(sbyte axis, bool swap)
{
if (swap)
return (sbyte) (axis == 0 ? 1 : 0);
return axis;
}
protected internal virtual void ResetOrientation()
{
orientationData = null;
orientation = 0;
}
/// <summary>
/// Returns two flags. Flag [0] goes to MapAxis as its swap. Flag [1] makes OrderLists exchange
/// sources and targets, and makes stacking call LqOx on its node list. Orientation 0 gives both
/// false, and any orientation outside 0..3 throws. Example: orientation 1 on axis 1 sets both
/// flags.
/// </summary>
internal bool[] GetAxisMapping(sbyte axis)
{
bool flag = false;
bool flag2 = false;
if (orientation == 0)
return new bool[] { flag, flag2 };
if (axis == 0)
{
switch (orientation)
{
default:
throw new InvalidOperationException("Unknown Layout Orientation");
case 3:
flag2 = true;
flag = true;
break;
case 1:
flag = true;
break;
case 2:
break;
}
}
else
{
switch (orientation)
{
default:
throw new InvalidOperationException("Unknown Layout Orientation");
case 2:
flag2 = true;
break;
case 1:
flag = true;
flag2 = true;
break;
case 3:
flag = true;
break;
}
}
return new bool[] { flag, flag2 };
}
public static readonly phhg<double> EdgeDirectednessDpKey = new phhg<double>(typeof(ConstraintFactory), "ConstraintFactory", "EdgeDirectednessDpKey");
private static readonly mhh5<zAM9> OrientationDpKey = zAM9.FAMd;
/// <summary>
/// Every item maps to itself, so user ids are taken as the nodes themselves.
/// </summary>
private sealed class IdentityProvider : DataProviderBase
{
public override object Get(object item)
{
return item;
}
}
private class MaximumDistanceConstraint : IConstraint
{
private readonly object source;
private readonly object target;
private readonly double distance;
private readonly sbyte axis;
private readonly ConstraintFactory factory;
internal MaximumDistanceConstraint(ConstraintFactory thisx, object source, object target, double distance, sbyte axis)
{
factory = thisx;
this.source = source;
this.target = target;
this.distance = distance;
this.axis = axis;
}
public virtual void ApplyTo(RVdK modifier)
{
modifier.xjWH(factory.GetNode(source), factory.GetNode(target), distance, axis);
}
}
private class SizeConstraint : IConstraint
{
private readonly IList<object> nodes;
private readonly double width;
private readonly double height;
private readonly ConstraintFactory factory;
internal SizeConstraint(ConstraintFactory thisx, IList<object> nodes, double width, double height)
{
factory = thisx;
this.nodes = nodes;
this.width = width;
this.height = height;
}
public virtual void ApplyTo(RVdK modifier)
{
// For orientations 1 and 3, which TransformPoint treats as quarter turns, width and height are
// passed in swapped order.
if (factory.orientation == 0 || factory.orientation == 2)
modifier.ljoz(factory.GetNodes(nodes), width, height);
else
modifier.ljoz(factory.GetNodes(nodes), height, width);
}
}
private class AreaConstraint : IConstraint
{
private readonly double x;
private readonly double y;
private readonly double width;
private readonly double height;
private readonly IList<object> nodes;
private readonly ConstraintFactory factory;
internal AreaConstraint(ConstraintFactory thisx, double x, double y, double width, double height, IList<object> nodes)
{
factory = thisx;
this.x = x;
this.y = y;
this.width = width;
this.height = height;
this.nodes = nodes;
}
/// <summary>
/// Both corners are transformed and the box is rebuilt from the per-component minimum and maximum,
/// because a rotation can change which corner is lowest. Example: orientation 2 without mirroring
/// turns (0, 0) and (4, 2) into (0, 0) and (-4, -2), so the box starts at (-4, -2) and keeps
/// extents of 4 and 2.
/// </summary>
public virtual void ApplyTo(RVdK modifier)
{
fhpl corner = new fhpl(x, y);
fhpl oppositeCorner = new fhpl(x + width, y + height);
fhpl transformed = factory.TransformPoint(corner);
fhpl transformedOpposite = factory.TransformPoint(oppositeCorner);
double num = Math.Min(transformed.rhp3, transformedOpposite.rhp3);
double num2 = Math.Min(transformed.LhpO, transformedOpposite.LhpO);
double num3 = Math.Max(transformed.rhp3, transformedOpposite.rhp3);
double num4 = Math.Max(transformed.LhpO, transformedOpposite.LhpO);
double areaWidth = num3 - num;
double areaHeight = num4 - num2;
modifier.Ojo4(factory.GetNodes(nodes), num, num2, areaWidth, areaHeight);
}
}
private class AxisConstraint : IConstraint
{
private readonly IList<object> nodes;
private readonly sbyte axis;
private readonly ConstraintFactory factory;
internal AxisConstraint(ConstraintFactory thisx, IList<object> nodes, sbyte axis)
{
factory = thisx;
this.nodes = nodes;
this.axis = axis;
}
public virtual void ApplyTo(RVdK modifier)
{
modifier.mjWP(factory.GetNodes(nodes), axis);
}
}
private class MinimumDistanceConstraint : IConstraint
{
private readonly sbyte axis;
private readonly IList<object> sources;
private readonly IList<object> targets;
private readonly double distance;
private readonly ConstraintFactory factory;
internal MinimumDistanceConstraint(ConstraintFactory thisx, sbyte axis, IList<object> sources, IList<object> targets, double distance)
{
factory = thisx;
this.axis = axis;
this.sources = sources;
this.targets = targets;
this.distance = distance;
}
public virtual void ApplyTo(RVdK modifier)
{
bool[] array = factory.GetAxisMapping(axis);
sbyte mappedAxis = factory.MapAxis(axis, array[0]);
// Sources and targets trade places when flag [1] of the axis mapping is set.
IList<object>[] array2 = factory.OrderLists(sources, targets, array[1]);
modifier.QjoQ(factory.GetNodes(array2[0]), factory.GetNodes(array2[1]), mappedAxis, distance);
}
}
private class AlignmentConstraint : IConstraint
{
private readonly sbyte axis;
private readonly IList<object> nodes;
private readonly ConstraintFactory factory;
internal AlignmentConstraint(ConstraintFactory thisx, sbyte axis, IList<object> nodes)
{
factory = thisx;
this.axis = axis;
this.nodes = nodes;
}
public virtual void ApplyTo(RVdK modifier)
{
bool[] array = factory.GetAxisMapping(axis);
sbyte mappedAxis = factory.MapAxis(axis, array[0]);
modifier.pjWA(factory.GetNodes(nodes), mappedAxis);
}
}
private class AlignmentRangeConstraint : IConstraint
{
private readonly sbyte axis;
private readonly IList<object> nodes;
private readonly double range;
private readonly ConstraintFactory factory;
internal AlignmentRangeConstraint(ConstraintFactory thisx, sbyte axis, IList<object> nodes, double range)
{
factory = thisx;
this.axis = axis;
this.nodes = nodes;
this.range = range;
}
public virtual void ApplyTo(RVdK modifier)
{
bool[] array = factory.GetAxisMapping(axis);
sbyte mappedAxis = factory.MapAxis(axis, array[0]);
modifier.xjWV(factory.GetNodes(nodes), mappedAxis, range);
}
}
private class StackingConstraint : IConstraint
{
private readonly sbyte axis;
private readonly IList<object> nodes;
private readonly ConstraintFactory factory;
internal StackingConstraint(ConstraintFactory thisx, sbyte axis, IList<object> nodes)
{
factory = thisx;
this.axis = axis;
this.nodes = nodes;
}
public virtual void ApplyTo(RVdK modifier)
{
bool[] array = factory.GetAxisMapping(axis);
sbyte mappedAxis = factory.MapAxis(axis, array[0]);
IList<object> userNodes = nodes;
// When flag [1] is set, the nodes are put into a new qqOh and LqOx() is called on it before the
// ids are resolved.
if (array[1])
{
userNodes = new qqOh((IEnumerable<object>) nodes);
((qqOh) userNodes).LqOx();
}
modifier.wjWq(factory.GetNodes(userNodes), mappedAxis);
}
}
private class OrderConstraint : IConstraint
{
private readonly sbyte axis;
private readonly IList<object> nodes;
private readonly ConstraintFactory factory;
internal OrderConstraint(ConstraintFactory thisx, sbyte axis, IList<object> nodes)
{
factory = thisx;
this.axis = axis;
this.nodes = nodes;
}
public virtual void ApplyTo(RVdK modifier)
{
bool[] array = factory.GetAxisMapping(axis);
sbyte mappedAxis = factory.MapAxis(axis, array[0]);
modifier.AjWY(factory.GetNodes(nodes), mappedAxis);
}
}
private class SpacingConstraint : IConstraint
{
private readonly sbyte axis;
private readonly IList<object> nodes;
private readonly double distance;
private readonly ConstraintFactory factory;
internal SpacingConstraint(ConstraintFactory thisx, sbyte axis, IList<object> nodes, double distance)
{
factory = thisx;
this.axis = axis;
this.nodes = nodes;
this.distance = distance;
}
public virtual void ApplyTo(RVdK modifier)
{
bool[] array = factory.GetAxisMapping(axis);
sbyte mappedAxis = factory.MapAxis(axis, array[0]);
modifier.ejWj(factory.GetNodes(nodes), mappedAxis, distance);
}
}
/// <summary>
/// A stored constraint resolves its ids only in ApplyTo, so the id map must exist by the time it is
/// called.
/// </summary>
protected interface IConstraint
{
void ApplyTo(RVdK modifier);
}
}
}
