/*
 * Finds pairs of GAuq boxes that overlap and turns those overlaps into offsets stored in
 * iAY4.hAYz. a() passes the node-and-group list to lAu0.MAu6 along with a cAuF. When its Ej2q gets
 * two GAuq, it filters them by FAu3 and the klQi hierarchy and sends an iAuE to eAYZ.a if their
 * combined overlap box is wider and taller than 0.001. d() then sorts these overlaps once per axis
 * and sweeps each sorted list from the middle outward, writing gaps into segment hAYz values.
 * AssignOffsets finally turns each segment list's hAYz values into running totals, with optional
 * grid snapping.
 */
using System.Collections.Generic;
using qAP9.XAud;
namespace qAP9
{
	internal class FAYJ
	{
		/// <summary>
		/// Per-node record: NAul is the graph node, NAuh its box, NAuG and DAuP its order on each
		/// axis, jAuj and OAuY its segments, and FAu3 its kind. An FAu3 of 0 marks a plain node; 1
		/// to 4 are checked in iAuE.c.
		/// </summary>
		internal class GAuq : pAuO
		{
			internal rAp6 NAul;
			internal vAxE NAuh;
			internal vAxE uAuR;
			internal int NAuG;
			internal int DAuP;
			internal iAY4 jAuj;
			internal iAY4 OAuY;
			private fhpl distanceProvider;
			internal sbyte FAu3;
			public GAuq(rAp6 node, vAxE box, fhpl minNodeDistProvider)
			{
				NAul = node;
				NAuh = box;
				distanceProvider = minNodeDistProvider;
				// Inset of 1E-3 on every side, so a box (0, 0, 10, 10) gives (0.001, 0.001, 9.998,
				// 9.998).
				uAuR = a(box, 1E-3);
			}

			public virtual vAxE a(vAxE box, double inset)
			{
				return new vAxE(box.X + inset, box.Y + inset, box.Width - 2.0 * inset, box.Height - 2.0 * inset);
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual vAxE sjev()
			{
				return uAuR;
			}

			/// <summary>
			/// Reads LhpO when horizontal is true and rhp3 otherwise from the provider given at
			/// construction; iAY4.a() reaches this through its first GAuq.
			/// </summary>
			public virtual double a(bool horizontal)
			{
				if (horizontal)
				{
					return distanceProvider.LhpO;
				}
				return distanceProvider.rhp3;
			}
		}

		/// <summary>
		/// Walks one sorted overlap list. nAum picks the axis, DAup is the current index that d()
		/// moves, and KAu9 picks the direction and comparison.
		/// </summary>
		internal class QAu1
		{
			internal readonly bool nAum;
			internal int DAup;
			internal readonly bool KAu9;
			private readonly FAYJ owner;
			public QAu1(FAYJ owner, bool horizontal, int index, bool leftOrUp)
			{
				this.owner = owner;
				nAum = horizontal;
				DAup = index;
				KAu9 = leftOrUp;
			}

			public virtual void a(iAuE overlap)
			{
				// Skips an overlap that another walker has already marked, or whose FAu3 kinds
				// block this axis.
				if (overlap.IAui || overlap.c(nAum))
				{
					return;
				}
				double distance = overlap.a(!nAum, KAu9);
				// A gap under 0.001 returns without setting IAui, so a later walker may still
				// handle this overlap.
				if (System.Math.Abs(distance) < 0.001)
				{
					return;
				}
				iAY4 segment = overlap.b(nAum, KAu9);
				double current = segment.hAYz;
				// Walkers with KAu9 true only lower hAYz and the others only raise it. With hAYz 0
				// and distance -2, a KAu9 walker stores -2 and the other keeps 0.
				if (KAu9 ? current > distance : current < distance)
				{
					segment.hAYz = distance;
				}
				// IAui is set even when hAYz was left unchanged, so the first eligible walker
				// handles each overlap only once.
				overlap.IAui = true;
			}
		}

		/// <summary>
		/// Segment on one axis (QAYQ) with position VAuA and kind LAuV. hAYz first holds a gap from
		/// QAu1 and later the running offset from AssignOffsets. LAuV 0 marks the segments that
		/// grid snapping measures between.
		/// </summary>
		internal abstract class iAY4
		{
			internal bool QAYQ;
			internal double hAYz;
			internal lqaY FAuH;
			internal int VAuA;
			internal sbyte LAuV;
			public iAY4(bool horizontal, int index, sbyte type)
			{
				FAuH = new lqaY();
				VAuA = index;
				QAYQ = horizontal;
				LAuV = type;
			}

			[System.Runtime.CompilerServices.SpecialName]
			public virtual double a()
			{
				if (FAuH.d())
				{
					return 0.0;
				}
				return ((FAYJ.GAuq)FAuH.b(0)).a(QAYQ);
			}
		}

		private sealed class OverlapComparer : System.Collections.Generic.IComparer<object>
		{
			private readonly bool horizontal;

			public OverlapComparer(bool horizontal)
			{
				this.horizontal = horizontal;
			}

			/// <summary>
			/// Orders overlaps by the smaller of the pair's indices on the axis chosen by
			/// !horizontal, with the larger index breaking ties; aA0I.a compares both. For
			/// horizontal true this means DAuP.
			/// </summary>
			public int Compare(object obj1, object obj2)
			{
				iAuE first = (iAuE)obj1;
				iAuE second = (iAuE)obj2;
				if (first.a(!horizontal) == second.a(!horizontal))
				{
					return aA0I.a(first.b(!horizontal), second.b(!horizontal));
				}
				return aA0I.a(first.a(!horizontal), second.a(!horizontal));
			}
		}

		internal class cAuF : lAu0.wAuB
		{
			private readonly FAYJ owner;

			/// <summary>
			/// Casts both arguments to GAuq, so anything else passed in throws
			/// InvalidCastException.
			/// </summary>
			public virtual void Ej2q(object obj1, object obj2)
			{
				GAuq first = (GAuq)obj1;
				GAuq second = (GAuq)obj2;
				if (MayOverlap(first, second))
				{
					vAxE overlapBox;
					// The 0.001 threshold on both sides drops overlaps that only touch along an
					// edge or corner.
					if ((overlapBox = GetOverlap(first, second)) != null && overlapBox.Width > 0.001 && overlapBox.Height > 0.001)
					{
						owner.eAYZ.a(new iAuE(owner, first, second, overlapBox));
					}
				}
			}

			private bool MayOverlap(GAuq node1, GAuq node2)
			{
				// Two plain nodes can always overlap. Two non-plain nodes cannot overlap when they
				// are the same node, when either is the other's MYUt, or when fYUy of the pair is
				// one of them.
				if (node1.FAu3 == 0 && node2.FAu3 == 0)
				{
					return true;
				}
				if (node1.FAu3 != 0 && node2.FAu3 != 0)
				{
					rAp6 firstNode = node1.NAul;
					rAp6 secondNode = node2.NAul;
					if (firstNode == secondNode)
					{
						return false;
					}
					if (owner.hierarchy.MYUt(firstNode) == secondNode)
					{
						return false;
					}
					if (owner.hierarchy.MYUt(secondNode) == firstNode)
					{
						return false;
					}
					rAp6 ancestor = owner.hierarchy.fYUy(firstNode, secondNode);
					if (ancestor == firstNode)
					{
						return false;
					}
					return ancestor != secondNode;
				}
				// Mixed pair: walks the MYUt chain upward from the plain node until it reaches
				// null. Meeting the non-plain node's NAul means the plain node sits inside it, so
				// the pair is not an overlap.
				GAuq plainNode = node1.FAu3 == 0 ? node1 : node2;
				GAuq groupNode = node1.FAu3 == 0 ? node2 : node1;
				rAp6 parent = owner.hierarchy.MYUt(plainNode.NAul);
				while (parent != null)
				{
					if (parent == groupNode.NAul)
					{
						return false;
					}
					parent = owner.hierarchy.MYUt(parent);
				}
				return true;
			}

			private vAxE GetOverlap(GAuq node1, GAuq node2)
			{
				vAxE firstBox = node1.NAuh;
				vAxE secondBox = node2.NAuh;
				// Each box is cut by NAYt in two ways (see the static a). The four cross
				// intersections are then merged, so the result is null only when every
				// intersection is null.
				vAxE rect = FAYJ.a(firstBox, left: false, owner.NAYt);
				vAxE rect1 = FAYJ.a(firstBox, left: true, owner.NAYt);
				vAxE rect2 = FAYJ.a(secondBox, left: false, owner.NAYt);
				vAxE rect3 = FAYJ.a(secondBox, left: true, owner.NAYt);
				vAxE rect4 = Intersect(rect1, rect3);
				vAxE rect5 = Intersect(rect1, rect2);
				vAxE rect6 = Intersect(rect, rect3);
				vAxE rect7 = Intersect(rect, rect2);
				return Union(Union(rect4, rect7), Union(rect6, rect5));
			}

			/// <summary>
			/// Bounding box of both boxes. A null argument is ignored, and two nulls give null. (0,
			/// 0, 2, 2) with (1, 1, 3, 3) gives (0, 0, 4, 4).
			/// </summary>
			private vAxE Union(vAxE firstBox, vAxE secondBox)
			{
				if (firstBox == null)
				{
					if (secondBox == null)
					{
						return null;
					}
					return secondBox;
				}
				if (secondBox == null)
				{
					return firstBox;
				}
				double width = System.Math.Max(firstBox.X + firstBox.Width, secondBox.X + secondBox.Width);
				double x = System.Math.Min(firstBox.X, secondBox.X);
				double height = System.Math.Max(firstBox.Y + firstBox.Height, secondBox.Y + secondBox.Height);
				double y = System.Math.Min(firstBox.Y, secondBox.Y);
				return new vAxE(x, y, width - x, height - y);
			}

			private vAxE Intersect(vAxE firstBox, vAxE secondBox)
			{
				// Returns null when jAx2 fails, and returns one box unchanged when SjbO holds for
				// the pair; otherwise it builds the box from the two boxes' coordinates.
				if (!vAxE.jAx2(firstBox, secondBox))
				{
					return null;
				}
				if (firstBox.SjbO(secondBox))
				{
					return secondBox;
				}
				if (secondBox.SjbO(firstBox))
				{
					return firstBox;
				}
				double x = ((firstBox.BAxN + firstBox.EhmX < secondBox.BAxN + secondBox.EhmX) ? secondBox.BAxN : firstBox.BAxN);
				double y = ((firstBox.cAx7 + firstBox.rhmJ < secondBox.cAx7 + secondBox.rhmJ) ? secondBox.cAx7 : firstBox.cAx7);
				double width = System.Math.Min(firstBox.BAxN + firstBox.EhmX, secondBox.BAxN + secondBox.EhmX) - x;
				double height = System.Math.Min(firstBox.cAx7 + firstBox.rhmJ, secondBox.cAx7 + secondBox.rhmJ) - y;
				return new vAxE(x, y, width, height);
			}

			internal cAuF(FAYJ p0)
			{
				owner = p0;
			}
		}

		/// <summary>
		/// One overlapping pair (XAue, aAu2) with its overlap box IAub. IAui tells QAU1 walkers the
		/// overlap has already been handled.
		/// </summary>
		internal class iAuE
		{
			internal readonly GAuq XAue;
			internal readonly GAuq aAu2;
			internal readonly vAxE IAub;
			internal bool IAui;
			private readonly FAYJ owner;
			public iAuE(FAYJ p0, GAuq firstNode, GAuq secondNode, vAxE intersectionBox)
			{
				owner = p0;
				IAub = intersectionBox;
				XAue = firstNode;
				aAu2 = secondNode;
			}

			/// <summary>
			/// Signed gap along one axis, with the pair ordered by the other axis's index. It is 0
			/// when both nodes share that index, and negative when the boxes overlap. When jAx2
			/// holds for the grown rectangles, the edge is moved out by half of NAYt. Example:
			/// lower BAxN 0, EhmX 10, upper BAxN 8 and NAYt 2 give 7 - 10 = -3, or 8 - 10 = -2
			/// without the adjustment.
			/// </summary>
			public virtual double a(bool byFirstIndex, bool leftOrUp)
			{
				if (byFirstIndex)
				{
					if (XAue.DAuP == aAu2.DAuP)
					{
						return 0.0;
					}
					GAuq lower = XAue.NAuG < aAu2.NAuG ? XAue : aAu2;
					GAuq upper = XAue.NAuG < aAu2.NAuG ? aAu2 : XAue;
					if (leftOrUp)
					{
						// Negating NAYt makes the static a enlarge the rectangle instead of
						// shrinking it.
						vAxE lowerRect = FAYJ.a(lower.NAuh, left: true, -owner.NAYt);
						vAxE upperRect = FAYJ.a(upper.NAuh, left: false, -owner.NAYt);
						if (vAxE.jAx2(lowerRect, upperRect))
						{
							return upperRect.BAxN - (lower.NAuh.BAxN + lower.NAuh.EhmX);
						}
						return upper.NAuh.BAxN - (lower.NAuh.BAxN + lower.NAuh.EhmX);
					}
					vAxE upperRect2 = FAYJ.a(upper.NAuh, left: true, -owner.NAYt);
					vAxE lowerRect2 = FAYJ.a(lower.NAuh, left: false, -owner.NAYt);
					if (vAxE.jAx2(upperRect2, lowerRect2))
					{
						return lowerRect2.BAxN + lowerRect2.EhmX - upper.NAuh.BAxN;
					}
					return lower.NAuh.BAxN + lower.NAuh.EhmX - upper.NAuh.BAxN;
				}
				if (XAue.NAuG == aAu2.NAuG)
				{
					return 0.0;
				}
				GAuq first = XAue.DAuP < aAu2.DAuP ? XAue : aAu2;
				GAuq second = XAue.DAuP < aAu2.DAuP ? aAu2 : XAue;
				if (leftOrUp)
				{
					vAxE firstRect = FAYJ.a(first.NAuh, left: false, -owner.NAYt);
					vAxE secondRect = FAYJ.a(second.NAuh, left: true, -owner.NAYt);
					if (vAxE.jAx2(secondRect, firstRect))
					{
						return secondRect.cAx7 - (first.NAuh.cAx7 + first.NAuh.rhmJ);
					}
					return second.NAuh.cAx7 - (first.NAuh.cAx7 + first.NAuh.rhmJ);
				}
				vAxE secondRect2 = FAYJ.a(second.NAuh, left: false, -owner.NAYt);
				vAxE firstRect2 = FAYJ.a(first.NAuh, left: true, -owner.NAYt);
				if (vAxE.jAx2(firstRect2, secondRect2))
				{
					return firstRect2.cAx7 + firstRect2.rhmJ - second.NAuh.cAx7;
				}
				return first.NAuh.cAx7 + first.NAuh.rhmJ - second.NAuh.cAx7;
			}

			/// <summary>
			/// a gives the smaller index and b the larger one, NAuG when byFirstIndex is true and
			/// DAuP otherwise. OverlapComparer sorts on these.
			/// </summary>
			public virtual int a(bool byFirstIndex)
			{
				if (byFirstIndex)
				{
					return System.Math.Min(XAue.NAuG, aAu2.NAuG);
				}
				return System.Math.Min(XAue.DAuP, aAu2.DAuP);
			}

			public virtual int b(bool byFirstIndex)
			{
				if (byFirstIndex)
				{
					return System.Math.Max(XAue.NAuG, aAu2.NAuG);
				}
				return System.Math.Max(XAue.DAuP, aAu2.DAuP);
			}

			/// <summary>
			/// Chooses the segment a QAu1 walker writes to: jAuj of the lower or upper node by
			/// NAuG, or OAuY of the first or second node by DAuP. leftOrUp picks the earlier node.
			/// </summary>
			public virtual iAY4 b(bool byFirstIndex, bool leftOrUp)
			{
				if (byFirstIndex)
				{
					GAuq lower = XAue.NAuG < aAu2.NAuG ? XAue : aAu2;
					GAuq upper = XAue.NAuG < aAu2.NAuG ? aAu2 : XAue;
					if (leftOrUp)
					{
						return lower.jAuj;
					}
					return upper.jAuj;
				}
				GAuq first = XAue.DAuP < aAu2.DAuP ? XAue : aAu2;
				GAuq second = XAue.DAuP < aAu2.DAuP ? aAu2 : XAue;
				if (leftOrUp)
				{
					return first.OAuY;
				}
				return second.OAuY;
			}

			public virtual bool c(bool horizontal)
			{
				// FAu3 of 2 or 4 on either node blocks the horizontal walkers; 1 or 3 blocks the
				// vertical ones.
				bool blockedHorizontally = XAue.FAu3 == 2 || XAue.FAu3 == 4 || aAu2.FAu3 == 2 || aAu2.FAu3 == 4;
				bool blockedVertically = XAue.FAu3 == 1 || XAue.FAu3 == 3 || aAu2.FAu3 == 1 || aAu2.FAu3 == 3;
				if (horizontal && blockedHorizontally)
				{
					return true;
				}
				return !horizontal && blockedVertically;
			}
		}
		private klQi hierarchy;
		internal LqyC bAYr;
		/// <summary>
		/// Minimum distance. GetOverlap shrinks boxes by it, and iAuE.a grows them by it through
		/// its negation.
		/// </summary>
		internal double NAYt;
		private readonly lqaY edgeObstacleCreators;
		private readonly lqaY nodeGroupObstacleCreators;
		private readonly lqaY nodeAndNodeGroupObstacleCreators;
		private double gridSpacing;
		internal readonly lqaY eAYZ;
		/// <summary>
		/// Grid spacing for AssignOffsets; 0 turns snapping off. It must be set before a(), which
		/// may return early when the spacing is 0.
		/// </summary>
		internal virtual void a(double spacing)
		{
			gridSpacing = spacing;
		}

		public FAYJ(LqyC directedGraph, double minDist, lqaY nodeAndNodeGroupObstacleCreators, lqaY edgeObstacleCreators, lqaY nodeGroupObstacleCreators)
		{
			eAYZ = new lqaY();
			bAYr = directedGraph;
			NAYt = minDist;
			this.edgeObstacleCreators = edgeObstacleCreators;
			this.nodeGroupObstacleCreators = nodeGroupObstacleCreators;
			this.nodeAndNodeGroupObstacleCreators = nodeAndNodeGroupObstacleCreators;
		}

		public virtual void a()
		{
			// hierarchy is only rebuilt when klQi.XlQN rejects bAYr; otherwise the earlier value
			// stays, and that value may be null.
			if (!klQi.XlQN(bAYr))
			{
				hierarchy = new klQi(bAYr);
			}
			qqOh obj = new qqOh();
			for (int i = 0; i < nodeAndNodeGroupObstacleCreators.a(); i++)
			{
				obj.Add(nodeAndNodeGroupObstacleCreators.b(i));
			}
			FindOverlaps(obj);
			// TjeK is called on both exit paths whenever hierarchy is not null.
			if (eAYZ.d() && gridSpacing == 0.0)
			{
				hierarchy?.TjeK();
				return;
			}
			d();
			if (!edgeObstacleCreators.d())
			{
				AssignOffsets(edgeObstacleCreators);
			}
			if (!nodeGroupObstacleCreators.d())
			{
				AssignOffsets(nodeGroupObstacleCreators);
			}
			hierarchy?.TjeK();
		}

		/// <summary>
		/// Reads element 0 without checking, so a() only calls this for lists that are not empty.
		/// </summary>
		private void AssignOffsets(lqaY informationProvider)
		{
			iAY4 first = (iAY4)informationProvider.b(0);
			iAY4 lastNodeSegment = first.LAuV == 0 ? first : null;
			int lastNodeIx = -1;
			if (lastNodeSegment != null)
			{
				lastNodeIx = 0;
			}
			double[] array = new double[informationProvider.a()];
			array[0] = 0.0;
			for (int i = 1; i < informationProvider.a(); i++)
			{
				iAY4 previous = (iAY4)informationProvider.b(i - 1);
				iAY4 current = (iAY4)informationProvider.b(i);
				// Running total: a negative hAYz on the previous segment and a positive one on the
				// current segment both add to the offset. For hAYz values -3, 2, 0 the offsets are
				// 0, 5, 5.
				array[i] = array[i - 1];
				if (previous.hAYz < 0.0)
				{
					array[i] -= previous.hAYz;
				}
				if (current.hAYz > 0.0)
				{
					array[i] += current.hAYz;
				}
				// Only LAuV 0 segments are snapped. Their distance is measured from the last LAuV
				// 0 segment, using that segment's offset after any snapping.
				if (gridSpacing != 0.0 && current.LAuV == 0)
				{
					double position = current.a() + array[i];
					double dist = lastNodeSegment != null ? position - (lastNodeSegment.a() + array[lastNodeIx]) : 0.0;
					if (dist > 0.0)
					{
						array[i] = SnapToGrid(dist, array[i]);
					}
				}
				if (current.LAuV == 0)
				{
					lastNodeSegment = current;
					lastNodeIx = i;
				}
			}
			// Overwrites each hAYz with its offset only after the whole pass, so the loop above
			// still reads the original gaps.
			for (int j = 0; j < informationProvider.a(); j++)
			{
				((iAY4)informationProvider.b(j)).hAYz = array[j];
			}
		}

		private double SnapToGrid(double dist, double position)
		{
			// Pads dist up to the next grid line unless it already lies within 0.1 of one.
			// Example: grid 10, dist 23 and gqw7.a giving 2 lead to fraction 0.3 and remainder 7,
			// so 7 is added and dist becomes 30.
			int steps = gqw7.a(dist / gridSpacing);
			double fraction = (dist - steps * gridSpacing) / gridSpacing;
			double remainder = (1.0 - fraction) * gridSpacing;
			if (remainder < 0.1 || gridSpacing - remainder < 0.1)
			{
				return position;
			}
			return remainder + position;
		}

		private void FindOverlaps(qqOh connectedComponentIterator)
		{
			lAu0.MAu6(connectedComponentIterator, new cAuF(this));
		}

		/// <summary>
		/// Puts each element of eAYZ into a new lqaY and hands that list an OverlapComparer for the
		/// axis. b() and c() call this with true and false.
		/// </summary>
		internal virtual lqaY a(bool horizontal)
		{
			lqaY sorted = new lqaY();
			for (int i = 0; i < eAYZ.a(); i++)
			{
				sorted.a(eAYZ.b(i));
			}
			sorted.a(new OverlapComparer(horizontal));
			return sorted;
		}

		internal virtual lqaY b()
		{
			return a(true);
		}

		internal virtual lqaY c()
		{
			return a(false);
		}

		internal virtual void d()
		{
			lqaY firstOverlaps = b();
			lqaY secondOverlaps = c();
			// Each walker starts at half of its list's a(). With a() equal to 5, both start at 2:
			// the backward walker reads 2, 1, 0 and the forward walker reads 2, 3, 4, so the
			// middle overlap is offered twice.
			int num = firstOverlaps.a() / 2;
			int num2 = secondOverlaps.a() / 2;
			// Walkers 0 and 2 work on the list sorted with horizontal true and write vertical
			// gaps, while 1 and 3 do the reverse. The first of each pair moves backward with
			// leftOrUp true and the second moves forward.
			QAu1[] array = new QAu1[4]
			{
				new QAu1(this, horizontal: false, num, leftOrUp: true),
				new QAu1(this, horizontal: true, num2, leftOrUp: true),
				new QAu1(this, horizontal: false, num, leftOrUp: false),
				new QAu1(this, horizontal: true, num2, leftOrUp: false)
			};
			// Walkers advance in turn, and the loop ends once no walker was able to move.
			bool flag = true;
			while (flag)
			{
				flag = false;
				if (0 <= array[0].DAup && !firstOverlaps.d())
				{
					iAuE overlap = (iAuE)firstOverlaps.b(array[0].DAup);
					array[0].a(overlap);
					array[0].DAup--;
					flag = true;
				}
				if (0 <= array[1].DAup && !secondOverlaps.d())
				{
					iAuE overlap = (iAuE)secondOverlaps.b(array[1].DAup);
					array[1].a(overlap);
					array[1].DAup--;
					flag = true;
				}
				if (array[2].DAup < firstOverlaps.a() && !firstOverlaps.d())
				{
					iAuE overlap = (iAuE)firstOverlaps.b(array[2].DAup);
					array[2].a(overlap);
					array[2].DAup++;
					flag = true;
				}
				if (array[3].DAup < secondOverlaps.a() && !secondOverlaps.d())
				{
					iAuE overlap = (iAuE)secondOverlaps.b(array[3].DAup);
					array[3].a(overlap);
					array[3].DAup++;
					flag = true;
				}
			}
		}

		/// <summary>
		/// With left false it shifts BAxN by half of minDist and cuts EhmX by minDist; with left
		/// true it does the same to cAx7 and rhmJ. BAxN 0, EhmX 10 and minDist 2 give 1 and 8, and
		/// a negative minDist grows the box instead.
		/// </summary>
		internal static vAxE a(vAxE rect, bool left, double minDist)
		{
			return new vAxE(rect.BAxN + (left ? 0.0 : minDist * 0.5), rect.cAx7 + (left ? (minDist * 0.5) : 0.0), rect.EhmX - (left ? 0.0 : minDist), rect.rhmJ - (left ? minDist : 0.0));
		}
	}
}
