using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Sweep line over a set of segments that finds the points where they meet.
	/// </summary>
	internal class SweepLine
	{
		/// <summary>
		/// 0 builds a graph of the event points, 1 reports pairs of segments.
		/// </summary>
		protected int mode;

		/// <summary>
		/// The geometry used for all comparisons.
		/// </summary>
		private cVuL kernel;

		/// <summary>
		/// The consumer that receives each event point.
		/// </summary>
		[CanBeNull]
		private SweepLine.IEventListener listener;

		/// <summary>
		/// The graph that receives the event points.
		/// </summary>
		private zaldaNia.Algorithms.Graph graph;
		private XqXT edgeData;
		private NqCc nodeData;

		/// <summary>
		/// The consumer for pairs of segments that meet at an event point.
		/// </summary>
		private SweepLine.IPairHandler pairHandler;

		public virtual SweepLine.IEventListener Listener
		{
			set
			{
				listener = value;
			}
		}

		/// <summary>
		/// Runs the sweep and reports the pairs of segments that meet at each event point.
		/// </summary>
		/// <param name="geometry"> the geometry </param>
		/// <param name="segments"> the segments </param>
		/// <param name="handler"> the consumer for the pairs </param>
		public virtual void Initialize(cVuL geometry, ICollection<object> segments, SweepLine.IPairHandler handler)
		{
			pairHandler = handler;
			graph = null;
			edgeData = null;
			nodeData = null;
			mode = 1;
			Run(geometry, segments);
		}

		/// <summary>
		/// Runs the sweep and builds the graph of the given layout from the event points.
		/// </summary>
		/// <param name="geometry"> the geometry </param>
		/// <param name="segments"> the segments to sweep </param>
		/// <param name="layout"> the layout whose graph is built </param>
		/// <param name="pointData"> receives the point of each node </param>
		/// <param name="segmentData"> receives the segment of each edge </param>
		public virtual void Initialize([NotNull] cVuL geometry, [NotNull] ICollection<object> segments, [NotNull] eVYW layout, [NotNull] NqCc pointData, [NotNull] XqXT segmentData)
		{
			graph = layout.j();
			graph.rjb3();

			nodeData = pointData;
			edgeData = segmentData;
			mode = 0;

			Run(geometry, segments);
			Lqf3 edges = new Lqf3(graph.vAmy());
			fqJR cursor = graph.Cjbp();
			while (cursor.vj5N())
			{
				edges.Add(cursor.SjnK);
				cursor.fj57();
			}
			Eqfc.a(edges, new SweepLine.EdgeOrderComparer(this, segmentData));
			for (int i = 0; i < edges.Count; i++)
			{
				zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge) edges[i];
				zaldaNia.Algorithms.Edge bend = graph.fjbV(edge.Target, edge.Target.GApt, edge.Source, null, WhRH.Before, WhRH.Before);
				layout.c(edge, bend);
				SweepLine.Segment segment = (SweepLine.Segment) segmentData.Get(edge);
				if (segment.SameDirection)
				{
					layout.rj5e(edge);
				}
				else
				{
					layout.rj5e(bend);
				}
				segmentData.Set(edge, segment.original);
				segmentData.Set(bend, segment.original);
			}
		}

		/// <summary>
		/// Runs the sweep and builds the given graph from the event points.
		/// </summary>
		/// <param name="geometry"> the geometry </param>
		/// <param name="segments"> the segments to sweep </param>
		/// <param name="target"> the graph to build </param>
		/// <param name="pointData"> receives the point of each node </param>
		/// <param name="segmentData"> receives the segment of each edge </param>
		public virtual void Initialize([NotNull] cVuL geometry, [NotNull] ICollection<object> segments, [NotNull] zaldaNia.Algorithms.Graph target, [NotNull] NqCc pointData, [NotNull] XqXT segmentData)
		{
			graph = target;
			target.rjb3();

			nodeData = pointData;
			edgeData = segmentData;
			mode = 0;

			Run(geometry, segments);

			fqJR cursor = target.Cjbp();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				object original = ((SweepLine.Segment) segmentData.Get(edge)).original;
				segmentData.Set(edge, original);
				cursor.fj57();
			}
		}

		/// <summary>
		/// Sweeps over all event points of the given segments.
		/// </summary>
		/// <param name="geometry"> the geometry </param>
		/// <param name="segments"> the segments to sweep </param>
		public virtual void Run([NotNull] cVuL geometry, [NotNull] ICollection<object> segments)
		{
			kernel = geometry;
			zqwX events = new zqwX(geometry.e3());
			SweepLine.Structure structure = new SweepLine.Structure(this);
			InsertSegments(segments, events, structure);

			SweepLine.Segment[] neighbours = new SweepLine.Segment[2];
			Lqf3 current = new Lqf3();
			rAp6 node = null;
			while (!events.r1())
			{
				object key = events.b();
				SweepLine.EventPoint eventPoint = (SweepLine.EventPoint) events[key];
				kVu8 point = eventPoint.point;
				events.r5(key);
				if (listener != null)
				{
					listener.Handle(eventPoint);
				}
				structure.Collect(point, current, neighbours);
				if (mode == 0)
				{
					node = graph.tjbA();
					nodeData.Set(node, point);
					for (int j = 0; j < current.Count; j++)
					{
						SweepLine.Segment segment = (SweepLine.Segment) current[j];
						zaldaNia.Algorithms.Edge edge = graph.fjbV(node, node.GApt, segment.node, null, WhRH.Before, WhRH.Before);
						edgeData.Set(edge, segment);
						segment.node = node;
					}
				}
				for (int i = 0; i < eventPoint.Ending.Count; i++)
				{
					structure.Remove((SweepLine.Segment) eventPoint.Ending[i]);
				}
				structure.Reverse(point);
				for (int i = 0; i < eventPoint.Starting.Count; i++)
				{
					SweepLine.Segment segment = (SweepLine.Segment) eventPoint.Starting[i];
					segment.node = node;
					structure.Insert(point, segment);
				}
				if (mode == 1)
				{
					current.ro(eventPoint.Starting);
					for (int i = 0; i < current.Count; i++)
					{
						object first = current[i];
						for (int j = i + 1; j < current.Count; j++)
						{
							pairHandler.Handle(first, current[j]);
						}
					}
				}
				SweepLine.Segment lowerNext = structure.Next(neighbours[0]);
				CheckCrossing(point, events, neighbours[0], lowerNext);
				SweepLine.Segment upperPrevious = structure.Previous(neighbours[1]);
				CheckCrossing(point, events, upperPrevious, neighbours[1]);
			}
		}

		/// <summary>
		/// Creates the event points of the given segments and adds the two
		/// sentinel segments that enclose all of them.
		/// </summary>
		/// <param name="segments"> the segments </param>
		/// <param name="events"> the event structure to fill </param>
		/// <param name="structure"> the sweep structure that receives the sentinels </param>
		private void InsertSegments([NotNull] ICollection<object> segments, [NotNull] zqwX events, [NotNull] SweepLine.Structure structure)
		{
			int id = 0;
			IComparer<object> comparer = kernel.e3();
			double bound = 1d;
			IIterator cursor = mqf8.c<object>(segments);
			while (cursor.HasNext())
			{
				mV3u line = (mV3u) cursor.Next();
				kVu8 first = line.a();
				kVu8 second = line.b();
				if (comparer.Compare(first, second) > 0)
				{
					kVu8 swap = second;
					second = first;
					first = swap;
				}
				double x1 = kernel.uj5n(first);
				double y1 = kernel.Tj5s(first);
				double x2 = kernel.uj5n(second);
				double y2 = kernel.Tj5s(second);
				if (x1 < 0d)
				{
					x1 = -x1;
				}
				if (y1 < 0d)
				{
					y1 = -y1;
				}
				if (x2 < 0d)
				{
					x2 = -x2;
				}
				if (y2 < 0d)
				{
					y2 = -y2;
				}
				while (x1 >= bound || y1 >= bound || x2 >= bound || y2 >= bound)
				{
					bound *= 2d;
				}
				SweepLine.EventPoint startEvent = (SweepLine.EventPoint) events[first];
				if (startEvent == null)
				{
					startEvent = new SweepLine.EventPoint(first);
					events[first] = startEvent;
				}
				SweepLine.EventPoint endEvent = (SweepLine.EventPoint) events[second];
				if (endEvent == null)
				{
					endEvent = new SweepLine.EventPoint(second);
					events[second] = endEvent;
				}
				if (!first.Equals(second))
				{
					SweepLine.Segment segment = new SweepLine.Segment(this, first, second, line, id++);
					startEvent.Starting.Add(segment);
					endEvent.Ending.Add(segment);
				}
			}
			// sentinels
			kVu8 upperLeft = kernel.nj5I(-bound, bound);
			kVu8 upperRight = kernel.nj5I(bound, bound);
			kVu8 lowerLeft = kernel.nj5I(-bound, -bound);
			kVu8 lowerRight = kernel.nj5I(bound, -bound);
			mV3u upperLine = kernel.rj5D(upperLeft, upperRight);
			mV3u lowerLine = kernel.rj5D(lowerLeft, lowerRight);
			SweepLine.Segment upper = new SweepLine.Segment(this, upperLeft, upperRight, upperLine, id++);
			SweepLine.Segment lower = new SweepLine.Segment(this, lowerLeft, lowerRight, lowerLine, id++);
			structure.Insert(upperLeft, upper);
			structure.Insert(lowerLeft, lower);
		}

		/// <summary>
		/// Adds the crossing of two neighbouring segments as a new event point
		/// if it lies after the current point and within both segments.
		/// </summary>
		protected virtual void CheckCrossing([NotNull] object current, [NotNull] zqwX events, [NotNull] SweepLine.Segment first, [NotNull] SweepLine.Segment second)
		{
			kVu8 crossing = first.line.c(second.line);
			if (crossing == null)
			{
				return;
			}
			if (kernel.e3().Compare(current, crossing) >= 0)
			{
				return;
			}
			bool firstActive = false;
			do
			{
				if (kernel.e3().Compare(crossing, first.end) < 0)
				{
					firstActive = true;
				}
				first = first.next;
			} while (first != null && !firstActive);
			bool secondActive = false;
			do
			{
				if (kernel.e3().Compare(crossing, second.end) < 0)
				{
					secondActive = true;
				}
				second = second.next;
			} while (second != null && !secondActive);
			if (firstActive && secondActive && !events.ContainsKey(crossing))
			{
				SweepLine.EventPoint eventPoint = new SweepLine.EventPoint(crossing);
				events[crossing] = eventPoint;
			}
		}

		/// <summary>
		/// A segment in the sweep structure.
		/// </summary>
		public class Segment
		{
			/// <summary>
			/// The last graph node on this segment.
			/// </summary>
			internal rAp6 node;

			/// <summary>
			/// The position in the sweep structure.
			/// </summary>
			internal HhGx treeNode;
			[NotNull]
			internal kVu8 start;
			[NotNull]
			internal kVu8 end;
			/// <summary>
			/// The segment as it was given.
			/// </summary>
			[NotNull]
			internal mV3u original;
			/// <summary>
			/// The insertion order.
			/// </summary>
			internal int id;
			[NotNull]
			internal mV3u line;

			/// <summary>
			/// The next segment that shares the same position in the sweep structure.
			/// </summary>
			[CanBeNull]
			internal SweepLine.Segment next;
			private readonly SweepLine owner;

			public Segment(SweepLine sweepLine, [NotNull] kVu8 start, [NotNull] kVu8 end, [NotNull] mV3u original, int id)
			{
				owner = sweepLine;
				this.start = start;
				this.end = end;
				this.id = id;
				this.original = original;
				line = owner.kernel.rj5D(this.start, this.end);
				next = null;
			}

			internal virtual void SetNext([CanBeNull] SweepLine.Segment segment)
			{
				next = segment;
			}

			public virtual SweepLine.Segment Next
			{
				get
				{
					return next;
				}
			}

			public virtual object Start
			{
				get
				{
					return start;
				}
			}

			public virtual object End
			{
				get
				{
					return end;
				}
			}

			public virtual bool HasNext()
			{
				return next != null;
			}

			internal virtual void SetTreeNode([NotNull] HhGx node)
			{
				treeNode = node;
			}

			[NotNull]
			public override string ToString()
			{
				return start?.ToString() + " " + end?.ToString();
			}

			public virtual bool SameDirection
			{
				get
				{
					return start.Equals(original.a());
				}
			}

			internal virtual int GetId()
			{
				return id;
			}
		}

		/// <summary>
		/// A point at which the sweep stops, with the segments that start and end there.
		/// </summary>
		public class EventPoint
		{
			/// <summary>
			/// The segments that start at this point.
			/// </summary>
			[NotNull]
			public Lqf3 Starting;
			/// <summary>
			/// The segments that end at this point.
			/// </summary>
			[NotNull]
			public Lqf3 Ending;

			[NotNull]
			internal kVu8 point;

			public EventPoint([NotNull] kVu8 point)
			{
				this.point = point;
				Starting = new Lqf3();
				Ending = new Lqf3();
			}

			public virtual object Point
			{
				get
				{
					return point;
				}
			}

			[NotNull]
			public override string ToString()
			{
				return point.ToString();
			}
		}

		/// <summary>
		/// The order of the segments along the sweep line.
		/// </summary>
		private class Structure
		{
			[NotNull]
			private qqOh tree;
			[NotNull]
			private SweepLine.SegmentComparer comparer;
			private readonly SweepLine owner;

			/// <summary>
			/// Gets all segments that contain the given point and the nearest
			/// segments on either side of it.
			/// </summary>
			internal virtual void Collect([NotNull] kVu8 point, [NotNull] Lqf3 result, [NotNull] SweepLine.Segment[] neighbours)
			{
				result.Clear();
				HhGx node = tree.kqOD;
				HhGx before = null;
				HhGx after = null;
				bool passed = false;
				while (node != null)
				{
					SweepLine.Segment segment = (SweepLine.Segment) tree.XqOe(node);
					int cmp = owner.kernel.aj5f(segment.line, point);
					if (cmp > 0)
					{
						before = node;
					}
					if (cmp == 0)
					{
						if (passed)
						{
							throw new Exception("YStruct not correct on get !");
						}
						for (SweepLine.Segment s = segment; s != null; s = s.next)
						{
							result.Add(s);
						}
					}
					else if (cmp < 0 && !passed)
					{
						after = node;
						passed = true;
					}
					node = tree.QqO6(node);
				}
				neighbours[0] = (SweepLine.Segment) tree.XqOe(before);
				neighbours[1] = (SweepLine.Segment) tree.XqOe(after);
			}

			/// <summary>
			/// Adds a segment that starts at the given point.
			/// </summary>
			internal virtual void Insert([NotNull] kVu8 point, [NotNull] SweepLine.Segment segment)
			{
				HhGx node = tree.kqOD;
				comparer.SetPoint(point);
				while (node != null)
				{
					SweepLine.Segment current = (SweepLine.Segment) tree.XqOe(node);
					int cmp = comparer.Compare(segment, current);
					if (cmp > 0)
					{
						segment.SetTreeNode(tree.qqO3(segment, node));
						return;
					}
					if (cmp == 0)
					{
						SweepLine.Segment previous = null;
						while (current != null && current.GetId() < segment.GetId())
						{
							previous = current;
							current = current.next;
						}
						if (previous == null)
						{
							segment.SetNext((SweepLine.Segment) tree.XqOe(node));
							tree.oqO2(node, segment);
						}
						else
						{
							segment.SetNext(previous.next);
							previous.SetNext(segment);
						}
						segment.SetTreeNode(node);
						return;
					}
					node = tree.QqO6(node);
				}
				// append
				segment.SetTreeNode(tree.WqOm(segment, null));
			}

			/// <summary>
			/// Removes a segment.
			/// </summary>
			internal virtual void Remove([NotNull] SweepLine.Segment segment)
			{
				SweepLine.Segment head = (SweepLine.Segment) tree.XqOe(segment.treeNode);
				if (head != segment)
				{
					while (head.next != segment)
					{
						head = head.next;
					}
					head.next = segment.next;
					return;
				}
				if (segment.next != null)
				{
					tree.oqO2(segment.treeNode, segment.next);
					return;
				}
				tree.WqOM(head.treeNode);
			}

			/// <summary>
			/// Reverses the order of the segments that contain the given point.
			/// These segments must lie one after the other.
			/// </summary>
			internal virtual void Reverse([NotNull] kVu8 point)
			{
				Lqf3 swapList = new Lqf3();
				HhGx node = tree.kqOD;
				HhGx last = null;
				bool left = false;
				while (node != null)
				{
					SweepLine.Segment segment = (SweepLine.Segment) tree.XqOe(node);
					if (segment.line.a(point))
					{
						if (left)
						{
							throw new Exception("YStruct not correct on swap !");
						}
						last = node;
						swapList.Add(segment);
					}
					else if (last != null)
					{
						left = true;
					}
					node = tree.QqO6(node);
				}
				Swap(swapList);
			}

			/// <summary>
			/// Reverses the given segments in place.
			/// It is assumed that they lie one after the other.
			/// </summary>
			/// <param name="swapList"> the segments to reverse </param>
			internal virtual void Swap([NotNull] Lqf3 swapList)
			{
				if (swapList.Count == 0)
				{
					return;
				}
				HhGx node = tree.kqOD;
				object first = swapList[0];
				while (tree.XqOe(node) != first)
				{
					node = tree.QqO6(node);
				}
				for (int i = swapList.Count - 1; i >= 0; i--)
				{
					if (!tree.XqOe(node).Equals(swapList[swapList.Count - 1 - i]))
					{
						throw new Exception("Cannot swap segments");
					}
					SweepLine.Segment segment = (SweepLine.Segment) swapList[i];
					tree.oqO2(node, segment);
					do
					{
						segment.SetTreeNode(node);
						segment = segment.next;
					} while (segment != null);
					node = tree.QqO6(node);
				}
			}

			/// <summary>
			/// The next segment.
			/// </summary>
			/// <param name="segment"> the current segment </param>
			/// <returns> the next segment </returns>
			internal virtual SweepLine.Segment Next([NotNull] SweepLine.Segment segment)
			{
				HhGx node = tree.QqO6(segment.treeNode);
				if (node == null)
				{
					return null;
				}
				return (SweepLine.Segment) tree.XqOe(node);
			}

			/// <summary>
			/// The previous segment.
			/// </summary>
			/// <param name="segment"> the current segment </param>
			/// <returns> the previous segment </returns>
			internal virtual SweepLine.Segment Previous([NotNull] SweepLine.Segment segment)
			{
				HhGx node = tree.mqOv(segment.treeNode);
				if (node == null)
				{
					return null;
				}
				return (SweepLine.Segment) tree.XqOe(node);
			}

			public Structure(SweepLine sweepLine)
			{
				owner = sweepLine;
				tree = new qqOh();
				comparer = new SweepLine.SegmentComparer(owner);
			}
		}

		/// <summary>
		/// Compares segments for the sweep structure at a given point.
		/// </summary>
		internal class SegmentComparer : IComparer<object>, aA0I.pA6A
		{
			/// <summary>
			/// The point at which the segments are compared.
			/// </summary>
			[NotNull]
			internal kVu8 point;
			/// <summary>
			/// Decides between segments on the same line.
			/// </summary>
			[NotNull]
			internal IComparer<object> tieBreaker;
			private readonly SweepLine owner;

			internal SegmentComparer(SweepLine sweepLine)
			{
				owner = sweepLine;
				tieBreaker = new SweepLine.ReverseLineComparer(owner);
			}

			internal virtual void SetPoint([NotNull] kVu8 value)
			{
				point = value;
			}

			public virtual int Compare([NotNull] object o1, [NotNull] object o2)
			{
				SweepLine.Segment first = (SweepLine.Segment) o1;
				SweepLine.Segment second = (SweepLine.Segment) o2;
				int cmp = owner.kernel.gj5a(second.start, second.end, point);
				if (cmp != 0)
				{
					return -cmp;
				}
				return tieBreaker.Compare(first, second);
			}
		}

		/// <summary>
		/// Orders edges by their segments and then by insertion order.
		/// </summary>
		internal class EdgeOrderComparer : IComparer<object>, aA0I.pA6A
		{
			/// <summary> The segment of each edge. </summary>
			[NotNull]
			private XqXT edgeData;
			/// <summary> The segment comparer. </summary>
			[NotNull]
			private SweepLine.ReverseLineComparer segmentComparer;
			private readonly SweepLine owner;

			public EdgeOrderComparer(SweepLine sweepLine, [NotNull] XqXT segmentData)
			{
				owner = sweepLine;
				edgeData = segmentData;
				segmentComparer = new SweepLine.ReverseLineComparer(owner);
			}

			public virtual int Compare([NotNull] object o1, [NotNull] object o2)
			{
				if (o1 == o2)
				{
					return 0;
				}
				int cmp = segmentComparer.Compare(edgeData.Get(o1), edgeData.Get(o2));
				if (cmp != 0)
				{
					return cmp;
				}
				SweepLine.Segment first = (SweepLine.Segment) edgeData.Get(o1);
				return aA0I.a(((SweepLine.Segment) edgeData.Get(o2)).GetId(), first.GetId());
			}
		}

		/// <summary>
		/// Compares segments by their lines.
		/// </summary>
		internal class LineComparer : IComparer<object>, aA0I.pA6A
		{
			/// <summary> The wrapped comparer. </summary>
			[NotNull]
			internal IComparer<object> lineComparer;
			private readonly SweepLine owner;

			public virtual int Compare([NotNull] object o1, [NotNull] object o2)
			{
				if (o1 == o2)
				{
					return 0;
				}
				SweepLine.Segment first = (SweepLine.Segment) o1;
				SweepLine.Segment second = (SweepLine.Segment) o2;
				return lineComparer.Compare(first.line, second.line);
			}

			public LineComparer(SweepLine sweepLine)
			{
				owner = sweepLine;
				lineComparer = owner.kernel.e2();
			}
		}

		/// <summary>
		/// Compares segments by their lines in reverse order.
		/// </summary>
		internal class ReverseLineComparer : IComparer<object>, aA0I.pA6A
		{
			/// <summary> The wrapped comparer. </summary>
			[NotNull]
			internal IComparer<object> lineComparer;
			private readonly SweepLine owner;

			public virtual int Compare([NotNull] object o1, [NotNull] object o2)
			{
				if (o1 == o2)
				{
					return 0;
				}
				SweepLine.Segment first = (SweepLine.Segment) o1;
				SweepLine.Segment second = (SweepLine.Segment) o2;
				return lineComparer.Compare(second.line, first.line);
			}

			public ReverseLineComparer(SweepLine sweepLine)
			{
				owner = sweepLine;
				lineComparer = owner.kernel.e2();
			}
		}

		/// <summary>
		/// Receives the pairs of segments that meet at an event point.
		/// </summary>
		public interface IPairHandler
		{
			void Handle([NotNull] object first, [NotNull] object second);
		}

		/// <summary>
		/// Receives each event point of the sweep.
		/// </summary>
		public interface IEventListener
		{
			/// <summary> Called for each event point before it is processed. </summary>
			/// <param name="eventPoint"> the event point </param>
			void Handle([NotNull] SweepLine.EventPoint eventPoint);
		}
	}

	/// <summary>
	/// Orders the nodes of a graph by repeatedly taking a node with the fewest
	/// remaining connections.
	/// </summary>
	internal class TopologicalSort
	{
		/// <summary> The graph to sort. </summary>
		protected zaldaNia.Algorithms.Graph graph;
		/// <summary> Whether the next node is chosen at random among the candidates. </summary>
		protected bool randomized;
		/// <summary> The remaining connections per node. </summary>
		protected int[] degree;
		/// <summary> The visited status per node. </summary>
		protected bool[] visited;
		/// <summary> The nodes not yet sorted. </summary>
		protected Lqf3 remaining;
		/// <summary> The neighbours of the last sorted node. </summary>
		protected Lqf3 neighbours;
		/// <summary> The nodes with the fewest remaining connections. </summary>
		protected Lqf3 candidates;
		/// <summary> The random number generator. </summary>
		protected hqDO random;

		public virtual zaldaNia.Algorithms.Graph Graph
		{
			set
			{
				graph = value;
				degree = new int[value.yAmf()];
				visited = new bool[value.yAmf()];
				remaining = new Lqf3(value.yAmf());
				neighbours = new Lqf3(value.yAmf());
				candidates = new Lqf3(value.yAmf());
				random = new hqDO(seed);
			}
		}

		public virtual bool Randomized
		{
			set
			{
				randomized = value;
			}
		}

		/// <summary>
		/// Sorts the nodes of the graph.
		/// </summary>
		/// <param name="result"> receives the sorted nodes </param>
		public virtual void Sort(Cqsf result)
		{
			InitCounts();
			result.Clear();
			remaining.Clear();
			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				remaining.Add(nodes.qjnJ);
				nodes.fj57();
			}
			if (remaining.rr())
			{
				return;
			}
			CollectMinimal(remaining, candidates);
			if (candidates.rr())
			{
				throw new Exception("Graph consists only of directed circles");
			}
			Visit(remaining, candidates, neighbours, result);
			while (!remaining.rr())
			{
				// prefer the neighbours of the last sorted node
				CollectMinimal(neighbours, candidates);
				if (candidates.rr())
				{
					CollectMinimal(remaining, candidates);
				}
				if (candidates.rr())
				{
					throw new Exception("Graph contains a directed circle");
				}
				Visit(remaining, candidates, neighbours, result);
			}
		}

		/// <summary>
		/// Counts the connections of each node and clears the visited status.
		/// </summary>
		protected virtual void InitCounts()
		{
			for (int i = 0; i < graph.qAm8(); i++)
			{
				degree[i] = 0;
				visited[i] = false;
			}
			fqJR edges = graph.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				degree[edge.Target.mApJ()]++;
				degree[edge.Source.mApJ()]++;
				edges.fj57();
			}
		}

		/// <summary>
		/// Collects the nodes with the fewest remaining connections.
		/// </summary>
		/// <param name="nodes"> the nodes to look at </param>
		/// <param name="result"> receives the nodes with the fewest connections </param>
		protected virtual void CollectMinimal(Lqf3 nodes, Lqf3 result)
		{
			result.Clear();
			int min = int.MaxValue;
			for (int i = 0; i < nodes.Count; i++)
			{
				rAp6 node = (rAp6) nodes[i];
				int value = degree[node.mApJ()];
				if (value < min)
				{
					min = value;
					result.Clear();
				}
				if (value == min)
				{
					result.Add(node);
				}
			}
		}

		/// <summary>
		/// Takes one of the candidates, adds it to the result and updates the
		/// counts of its unvisited neighbours.
		/// </summary>
		/// <param name="nodes"> the nodes not yet sorted </param>
		/// <param name="choices"> the candidates for the next node </param>
		/// <param name="next"> receives the unvisited neighbours of the chosen node </param>
		/// <param name="result"> the sorted nodes </param>
		public virtual void Visit(Lqf3 nodes, Lqf3 choices, Lqf3 next, Cqsf result)
		{
			rAp6 node;
			if (randomized)
			{
				node = Choose(choices);
			}
			else
			{
				node = (rAp6) choices[0];
			}
			int index = nodes.IndexOf(node);
			if (index >= 0)
			{
				nodes.rm(index);
			}
			result.Add(node);
			next.Clear();
			visited[node.mApJ()] = true;
			fqJR edges = node.QApv();
			while (edges.vj5N())
			{
				rAp6 other = edges.SjnK.jAye(node);
				int otherIndex = other.mApJ();
				if (!visited[otherIndex])
				{
					degree[otherIndex]--;
					next.Add(other);
				}
				edges.fj57();
			}
		}

		/// <summary>
		/// Chooses a random node from the given list.
		/// </summary>
		protected virtual rAp6 Choose(Lqf3 nodes)
		{
			if (nodes.Count == 0)
			{
				throw new Exception("Given an empty list!");
			}
			int index = random.ejsh(nodes.Count);
			return (rAp6) nodes[index];
		}

		/// <summary> The seed of the random number generator. </summary>
		protected long seed = 1306737L;
	}
}
