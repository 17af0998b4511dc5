/*
 * Prepares shape strings and lengths for the edges of the embedded graph held through IV9K, runs
 * an mVTb solver on them, and stores the solver's result back through IV9K. Oj5u is the entry
 * point. It allocates edge and node maps on wV9J and registers a GV9F listener on the edge order.
 * It then runs AssignShapes and AssignEdgeLengths, configures and runs the solver, and picks a
 * start edge before unregistering the listener and handing the maps back. AssignShapes builds
 * shapes per node group and per crossing, checks each edge against its reverse, then rewrites
 * shapes in several passes whose tests read the shapes of neighbouring edges in cyclic order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using zaldaNia.Algorithms;

namespace qAP9
{
	/// <summary>
	/// Implements rVPE and WVYh; every setting is only stored in a field here and read later, when
	/// Oj5u runs.
	/// </summary>
	internal class qV9c : rVPE, WVYh
	{
		/// <summary>
		/// Starts with mode VVeD.rVe8 and a new aVFw in XV9f, which Oj5u passes to the solver
		/// unless a(cVTp) replaced it.
		/// </summary>
		public qV9c()
		{
			this.mode = VVeD.rVe8;
			this.tV9I = null;
			this.XV9f = new aVFw();
		}

		[SpecialName]
		public virtual long a()
		{
			return this.timeLimit;
		}

		/// <summary>
		/// The value is forwarded to the solver's ep; it stays long.MaxValue unless set here.
		/// </summary>
		[SpecialName]
		public virtual void ep(long g)
		{
			this.timeLimit = g;
		}

		[SpecialName]
		public virtual void a(VVeD A_0)
		{
			this.mode = A_0;
		}

		[SpecialName]
		public virtual bool b()
		{
			return this.optionFlag;
		}

		[SpecialName]
		public virtual void a(bool A_0)
		{
			this.optionFlag = A_0;
		}

		/// <summary>
		/// Also keeps the graph returned by g.a() in wV9J, so this must be called before Oj5u,
		/// which allocates all its maps on that graph.
		/// </summary>
		[SpecialName]
		public virtual void eb(mV0i g)
		{
			this.IV9K = g;
			this.wV9J = (LqyC)g.a();
		}

		[SpecialName]
		public virtual void a(kVFp A_0)
		{
			this.edgeClassifier = A_0;
		}

		[SpecialName]
		public virtual void c(XqXT A_0)
		{
			this.markedEdges = A_0;
		}

		[SpecialName]
		public virtual void a(NqCc A_0)
		{
			this.nodeMarks = A_0;
		}

		/// <summary>
		/// Set from the solver's ea after its run, so it stays zero until Oj5u has run.
		/// </summary>
		[SpecialName]
		public virtual int ea()
		{
			return this.solutionValue;
		}

		/// <summary>
		/// Edges for which this provider yields true, on the edge or on its reverse, get the fixed
		/// length 5 in AssignEdgeLengths, unless they are marked or of either classified kind.
		/// </summary>
		[SpecialName]
		public virtual void a(IDataProvider A_0)
		{
			this.nV9C = A_0;
		}

		[SpecialName]
		public virtual void d(XqXT A_0)
		{
			this.excludedEdges = A_0;
		}

		[SpecialName]
		public virtual void e(XqXT A_0)
		{
			this.preferredEdges = A_0;
		}

		[SpecialName]
		public virtual void b(bool A_0)
		{
			this.nV9r = A_0;
		}

		[SpecialName]
		public virtual cVTp c()
		{
			return this.XV9f;
		}

		[SpecialName]
		public virtual void a(cVTp A_0)
		{
			this.XV9f = A_0;
		}

		public virtual void Oj5u()
		{
			// Both maps come from wV9J and are handed back through Fjbv at the end of this method.
			XqXT shapeDirections = this.wV9J.Cjb0();
			XqXT edgeLengths = this.wV9J.Cjb0();
			XV3n edgeOrder = (XV3n)this.IV9K.b();
			QVjJ orderListener = new GV9F(edgeOrder, this.markedEdges, this.excludedEdges, shapeDirections, edgeLengths);
			// The listener is registered before any shape or length is written and removed only
			// after the solver has run, so it stays attached for the whole run.
			edgeOrder.a(orderListener);
			// Shapes go first: AssignShapes writes shapes through IV9K and flags into
			// shapeDirections, which the solver receives later through b.
			this.AssignShapes(shapeDirections);
			this.AssignEdgeLengths(edgeLengths);
			SV9E preparer = new SV9E();
			preparer.a(this.IV9K);
			preparer.a(this.edgeClassifier);
			// This node map is shared by the preparer and the solver and is handed back through
			// Djb6 at the end.
			NqCc nodeMap = this.wV9J.IjbT();
			preparer.a(nodeMap);
			mVTb solver = new mVTb();
			solver.d(this.optionFlag);
			solver.eb(this.IV9K);
			solver.a((IDataProvider)edgeLengths);
			solver.a(nodeMap);
			solver.b(shapeDirections);
			solver.a(this.nV9r);
			((xVTt)solver).a(this.XV9f);
			solver.ep(this.timeLimit);
			// Receives the solver's output, which IV9K.a then takes together with the chosen start
			// edge and the mode.
			XqXT result = this.wV9J.Cjb0();
			solver.a(result);
			solver.Oj5u();
			// The start edge defaults to wV9J.uApV. The loop replaces it with the first relevant
			// edge, in iteration order, whose final shape is exactly "^".
			zaldaNia.Algorithms.Edge startEdge = this.wV9J.uApV;
			fqJR edges = this.wV9J.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				string shape = this.IV9K.BjeZ(edge);
				if (this.IsRelevant(edge) && shape != null && shape.Equals("^"))
				{
					startEdge = edge;
					break;
				}
				edges.fj57();
			}
			this.IV9K.a(result, startEdge, this.mode);
			this.IV9K.a((BV6y)null);
			this.solutionValue = solver.ea();
			// The provider stored under yViO.IVi1 is filled with IsRelevant for every edge, but
			// only when wV9J holds one.
			if (this.wV9J.ijb7(yViO.IVi1) != null)
			{
				XqXT relevantEdges = (XqXT)this.wV9J.ijb7(yViO.IVi1);
				fqJR allEdges = this.wV9J.Cjbp();
				while (allEdges.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = allEdges.SjnK;
					relevantEdges.SetBool(edge, this.IsRelevant(edge));
					allEdges.fj57();
				}
			}
			// Cleanup runs after the solver, and the listener is removed before the maps it was
			// given go back through Fjbv.
			edgeOrder.b(orderListener);
			this.wV9J.Fjbv(result);
			this.wV9J.Fjbv(edgeLengths);
			this.wV9J.Fjbv(shapeDirections);
			this.wV9J.Djb6(nodeMap);
		}

		/// <summary>
		/// Relevant means not excluded and classified with a nonzero kind; this test picks the
		/// start edge and fills the IVi1 provider.
		/// </summary>
		private bool IsRelevant(zaldaNia.Algorithms.Edge edge)
		{
			return !this.excludedEdges.GetBool(edge) && this.edgeClassifier.a(edge) != 0;
		}

		private bool IsFirstKind(zaldaNia.Algorithms.Edge edge)
		{
			return this.edgeClassifier.a(edge) == 1;
		}

		private bool IsSecondKind(zaldaNia.Algorithms.Edge edge)
		{
			return this.edgeClassifier.a(edge) == 2;
		}

		private bool IsEitherKind(zaldaNia.Algorithms.Edge edge)
		{
			return this.edgeClassifier.a(edge) == 1 || this.edgeClassifier.a(edge) == 2;
		}

		/// <summary>
		/// A mark on either direction counts, since the edge and its reverse from IV9K.c are both
		/// checked.
		/// </summary>
		private bool IsMarked(zaldaNia.Algorithms.Edge edge)
		{
			zaldaNia.Algorithms.Edge reverse = this.IV9K.c(edge);
			return this.markedEdges.GetBool(edge) || this.markedEdges.GetBool(reverse);
		}

		/// <summary>
		/// Like IsMarked, a preference on either the edge or its reverse counts.
		/// </summary>
		private bool IsPreferred(zaldaNia.Algorithms.Edge edge)
		{
			zaldaNia.Algorithms.Edge reverse = this.IV9K.c(edge);
			return this.preferredEdges.GetBool(edge) || this.preferredEdges.GetBool(reverse);
		}

		/// <summary>
		/// The first matching rule wins: marked 700, either kind 500, nV9C 5, otherwise the
		/// edge-order value e. A marked edge of kind 1 therefore gets 700.
		/// </summary>
		private void AssignEdgeLengths(XqXT edgeLengths)
		{
			XV3n edgeOrder = (XV3n)this.IV9K.b();
			Phhn scaledEdges = new Phhn();
			int maxLength = 0;
			fqJR edges = this.wV9J.Cjbp();
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edges.SjnK;
				if (this.IsMarked(edge))
				{
					edgeLengths.SetInt(edge, 700);
				}
				else if (this.IsEitherKind(edge))
				{
					edgeLengths.SetInt(edge, 500);
				}
				else if (this.nV9C.GetBool(edge) || this.nV9C.GetBool(this.IV9K.c(edge)))
				{
					edgeLengths.SetInt(edge, 5);
				}
				else
				{
					int length = edgeOrder.e(edge);
					edgeLengths.SetInt(edge, length);
					maxLength = global::System.Math.Max(maxLength, length);
					scaledEdges.Add(edge);
				}
				edges.fj57();
			}
			// Only fallback edges are scaled, so the fixed 700, 500 and 5 stay as set. Example: a
			// largest value of 40 gives factor 0.25. Then 40 becomes 10, 7 becomes floor(1.75) =
			// 1, and 2 becomes floor(0.5) = 0, which Max raises to 1.
			if ((double)maxLength > 10.0)
			{
				double factor = 10.0 / (double)maxLength;
				fqJR scaled = scaledEdges.thhs();
				while (scaled.vj5N())
				{
					zaldaNia.Algorithms.Edge scaledEdge = scaled.SjnK;
					int length = edgeLengths.GetInt(scaledEdge);
					// Values of zero or below are left unchanged, while positive values never drop
					// under 1.
					if (length > 0)
					{
						int reduced = gqw7.a(global::System.Math.Floor(length * factor));
						edgeLengths.SetInt(scaledEdge, global::System.Math.Max(1, reduced));
					}
					scaled.fj57();
				}
			}
		}

		private void AssignShapes(XqXT shapeDirections)
		{
			// Both arrays are indexed by edge.nAyb(). reverseShapes at an id holds the string
			// mV0i.a derives from the shape of that id's reverse edge.
			string[] shapes = new string[this.wV9J.E];
			string[] reverseShapes = new string[this.wV9J.E];
			XV3n edgeOrder = (XV3n)this.IV9K.b();
			gqJh nodes = this.wV9J.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				// Nodes for which IV9K.e is true are skipped here and handled by the crossing pass
				// below.
				if (!this.IV9K.e(node))
				{
					zaldaNia.Algorithms.Edge firstStart = this.edgeClassifier.b(node);
					if (firstStart != null)
					{
						int middle = -1;
						int maxOrder = 1;
						Lqf3 preferred = new Lqf3();
						int count = 0;
						fqJR edges = node.BApE(firstStart);
						// Edges are visited in BApE's cyclic order from firstStart. count ends as
						// the index of the last first-kind edge, so later edges get no shape from
						// this group. middle takes the first-kind edge with the highest order; a
						// marked edge of equal order takes over, including order 1, since maxOrder
						// starts at 1.
						for (int index = 0; index < edges.lj5o; index++)
						{
							zaldaNia.Algorithms.Edge edge = edges.SjnK;
							int order = edgeOrder.e(edge);
							if (this.IsFirstKind(edge))
							{
								count = index;
								if (order > maxOrder || (order == maxOrder && this.IsMarked(edge)))
								{
									middle = index;
									maxOrder = order;
								}
								if (this.IsPreferred(edge))
								{
									preferred.Add(index);
								}
							}
							edges.qjnW();
						}
						// count is now the number of edges from the start through the last
						// first-kind one. With first-kind edges at indices 0 and 3 of five, it is
						// 4.
						count++;
						// Without an order-based middle, the lower median of the preferred indices
						// is used: preferred [1,2,4,5] gives item (4-1)/2 = 1, which is index 2.
						// Otherwise count/2 is used, so count 4 gives 2.
						if (middle < 0)
						{
							if (preferred.get_Count() > 0)
							{
								middle = gqw7.b((IConvertible)preferred.get_Item((preferred.get_Count() - 1) / 2));
							}
							else
							{
								middle = count / 2;
							}
						}
						edges = node.BApE(firstStart);
						// Edges before middle get "^<^", or "^<+" when not first kind. Edges after
						// it get "^>^" or "^>+", and all of these are flagged true. The middle
						// gets "^" or "^+", flagged false. On a marked node the short "<^" and
						// ">^" are used, and with an even count the middle also gets "<^" and
						// stays flagged.
						for (int index = 0; index < count; index++)
						{
							zaldaNia.Algorithms.Edge edge = edges.SjnK;
							string shape;
							if (index < middle)
							{
								if (this.nodeMarks.GetBool(node))
								{
									shape = "<^";
								}
								else if (this.IsFirstKind(edge))
								{
									shape = "^<^";
								}
								else
								{
									shape = "^<+";
								}
								shapeDirections.SetBool(edge, true);
							}
							else if (index == middle)
							{
								if (this.nodeMarks.GetBool(node) && count % 2 != 1)
								{
									shape = "<^";
									shapeDirections.SetBool(edge, true);
								}
								else
								{
									shape = this.IsFirstKind(edge) ? "^" : "^+";
									shapeDirections.SetBool(edge, false);
								}
							}
							else
							{
								if (this.nodeMarks.GetBool(node))
								{
									shape = ">^";
								}
								else if (this.IsFirstKind(edge))
								{
									shape = "^>^";
								}
								else
								{
									shape = "^>+";
								}
								shapeDirections.SetBool(edge, true);
							}
							shapes[edge.nAyb()] = shape;
							// The reverse edge's slot receives mV0i.a of this shape, so both
							// directions are filled from this one decision.
							reverseShapes[this.IV9K.c(edge).nAyb()] = mV0i.a(shape);
							edges.qjnW();
						}
					}
					// The second-kind group mirrors the first with "_" shapes and the "<" and ">"
					// sides swapped, starting at edgeClassifier.a(node).
					zaldaNia.Algorithms.Edge secondStart = this.edgeClassifier.a(node);
					if (secondStart != null)
					{
						int middle = -1;
						int maxOrder = 1;
						Lqf3 preferred = new Lqf3();
						int count = 0;
						int ties = 0;
						fqJR edges = node.BApE(secondStart);
						for (int index = 0; index < edges.lj5o; index++)
						{
							zaldaNia.Algorithms.Edge edge = edges.SjnK;
							int order = edgeOrder.e(edge);
							if (this.IsSecondKind(edge))
							{
								// Unlike the first group, an equal order moves middle only for a
								// marked edge, and each such move is counted in ties without
								// raising maxOrder.
								count = index;
								if (order > maxOrder)
								{
									middle = index;
									maxOrder = order;
								}
								else if (this.IsMarked(edge) && order >= maxOrder)
								{
									ties++;
									middle = index;
								}
								if (this.IsPreferred(edge))
								{
									preferred.Add(index);
								}
							}
							edges.qjnW();
						}
						count++;
						// If middle came only from marked ties at order 1 and there was more than
						// one, the centre (count-1)/2 is used. Count 4 gives 1 here, where the
						// first group's count/2 would give 2.
						if (middle >= 0)
						{
							if (maxOrder <= 1 && ties > 1)
							{
								middle = (count - 1) / 2;
							}
						}
						else
						{
							// The default centre is (count-1)/2, and the lower median of the
							// preferred indices replaces it when there are any.
							middle = (count - 1) / 2;
							if (preferred.get_Count() > 0)
							{
								middle = gqw7.b((IConvertible)preferred.get_Item((preferred.get_Count() - 1) / 2));
							}
						}
						edges = node.BApE(secondStart);
						for (int index = 0; index < count; index++)
						{
							zaldaNia.Algorithms.Edge edge = edges.SjnK;
							string shape;
							if (index < middle)
							{
								if (this.nodeMarks.GetBool(node))
								{
									shape = ">_";
								}
								else if (this.IsSecondKind(edge))
								{
									shape = "_>_";
								}
								else
								{
									shape = "_>+";
								}
								shapeDirections.SetBool(edge, true);
							}
							else if (index == middle)
							{
								if (this.nodeMarks.GetBool(node) && count % 2 != 1)
								{
									shape = ">_";
									shapeDirections.SetBool(edge, true);
								}
								else
								{
									shape = this.IsSecondKind(edge) ? "_" : "_+";
									shapeDirections.SetBool(edge, false);
								}
							}
							else
							{
								if (this.nodeMarks.GetBool(node))
								{
									shape = "<_";
								}
								else if (this.IsSecondKind(edge))
								{
									shape = "_<_";
								}
								else
								{
									shape = "_<+";
								}
								shapeDirections.SetBool(edge, true);
							}
							shapes[edge.nAyb()] = shape;
							reverseShapes[this.IV9K.c(edge).nAyb()] = mV0i.a(shape);
							edges.qjnW();
						}
					}
				}
				nodes.fj57();
			}

			// Each crossing with a first-kind start must have exactly four edges, otherwise an
			// Exception is thrown. All four edges are unflagged, and their shapes depend on
			// whether the second edge from the start is first kind and marked.
			gqJh crossings = this.wV9J.Vjbm();
			while (crossings.vj5N())
			{
				rAp6 node = crossings.qjnJ;
				zaldaNia.Algorithms.Edge startEdge = this.edgeClassifier.b(node);
				if (this.IV9K.e(node) && startEdge != null)
				{
					fqJR around = node.BApE(startEdge);
					if (around.lj5o != 4)
					{
						throw new Exception(string.Concat("Node ", (node != null) ? node.ToString() : null, " is not a crossing!!"));
					}
					zaldaNia.Algorithms.Edge first = around.SjnK;
					shapeDirections.SetBool(first, false);
					around.qjnW();
					zaldaNia.Algorithms.Edge second = around.SjnK;
					shapeDirections.SetBool(second, false);
					around.qjnW();
					zaldaNia.Algorithms.Edge third = around.SjnK;
					shapeDirections.SetBool(third, false);
					around.qjnW();
					zaldaNia.Algorithms.Edge fourth = around.SjnK;
					shapeDirections.SetBool(fourth, false);
					if (this.IsFirstKind(second))
					{
						if (this.IsMarked(second))
						{
							shapes[first.nAyb()] = "<^";
							shapes[second.nAyb()] = "^";
							shapes[third.nAyb()] = ">_";
							shapes[fourth.nAyb()] = "_";
						}
						else
						{
							shapes[first.nAyb()] = "^";
							shapes[second.nAyb()] = ">^";
							shapes[third.nAyb()] = "_";
							shapes[fourth.nAyb()] = "<_";
						}
						reverseShapes[this.IV9K.c(first).nAyb()] = mV0i.a(shapes[first.nAyb()]);
						reverseShapes[this.IV9K.c(second).nAyb()] = mV0i.a(shapes[second.nAyb()]);
						reverseShapes[this.IV9K.c(third).nAyb()] = mV0i.a(shapes[third.nAyb()]);
						reverseShapes[this.IV9K.c(fourth).nAyb()] = mV0i.a(shapes[fourth.nAyb()]);
					}
					else
					{
						// When the second edge is not first kind, only the first and third edges
						// get shapes here.
						shapes[first.nAyb()] = "^";
						shapes[third.nAyb()] = "_";
						reverseShapes[this.IV9K.c(first).nAyb()] = mV0i.a(shapes[first.nAyb()]);
						reverseShapes[this.IV9K.c(third).nAyb()] = mV0i.a(shapes[third.nAyb()]);
					}
				}
				crossings.fj57();
			}

			// An edge's own shape and the string derived from its reverse are concatenated, own
			// shape first; edges with neither keep whatever IV9K already held.
			fqJR shapedEdges = this.wV9J.Cjbp();
			while (shapedEdges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = shapedEdges.SjnK;
				int id = edge.nAyb();
				if (shapes[id] != null && reverseShapes[id] != null)
				{
					this.IV9K.a(edge, string.Concat(shapes[id], reverseShapes[id]));
				}
				else if (shapes[id] != null)
				{
					this.IV9K.a(edge, shapes[id]);
				}
				else if (reverseShapes[id] != null)
				{
					this.IV9K.a(edge, reverseShapes[id]);
				}
				shapedEdges.fj57();
			}

			// Before any simplification, every shaped edge must have a shaped reverse and must
			// equal mV0i.a of the reverse's shape; otherwise an Exception naming the edge is
			// thrown.
			fqJR checkedEdges = this.wV9J.Cjbp();
			while (checkedEdges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = checkedEdges.SjnK;
				if (this.IV9K.BjeZ(edge) != null)
				{
					if (this.IV9K.BjeZ(this.IV9K.c(edge)) == null)
					{
						throw new Exception(string.Concat("Reverse shape of ", (edge != null) ? edge.ToString() : null, " is null !"));
					}
					if (!this.IV9K.BjeZ(edge).Equals(mV0i.a(this.IV9K.BjeZ(this.IV9K.c(edge)))))
					{
						string[] parts = new string[6];
						parts[0] = "Reverse shape of ";
						parts[1] = (edge != null) ? edge.ToString() : null;
						parts[2] = " shape: ";
						parts[3] = this.IV9K.BjeZ(edge);
						parts[4] = " = ";
						parts[5] = this.IV9K.BjeZ(this.IV9K.c(edge));
						throw new Exception(string.Concat(parts));
					}
				}
				checkedEdges.fj57();
			}

			// Each shape is simplified and then IV9K.i is called for that edge.
			fqJR simplifiedEdges = this.wV9J.Cjbp();
			while (simplifiedEdges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = simplifiedEdges.SjnK;
				string shape = this.IV9K.BjeZ(edge);
				if (shape != null)
				{
					shape = this.Simplify(shape);
					this.IV9K.a(edge, shape);
					this.IV9K.i(edge);
				}
				simplifiedEdges.fj57();
			}

			// For crossings, the four shapes come from BApE(null). If all four pass MatchesTurn
			// with the same direction, 1 or 0, each is replaced by gqw7.a(shape, 1), passed to
			// IV9K.i and unflagged.
			gqJh crossingNodes = this.wV9J.Vjbm();
			while (crossingNodes.vj5N())
			{
				rAp6 node = crossingNodes.qjnJ;
				if (this.IV9K.e(node))
				{
					fqJR around = node.BApE(null);
					zaldaNia.Algorithms.Edge first = around.SjnK;
					string firstShape = this.IV9K.BjeZ(first);
					around.qjnW();
					zaldaNia.Algorithms.Edge second = around.SjnK;
					string secondShape = this.IV9K.BjeZ(second);
					around.qjnW();
					zaldaNia.Algorithms.Edge third = around.SjnK;
					string thirdShape = this.IV9K.BjeZ(third);
					around.qjnW();
					zaldaNia.Algorithms.Edge fourth = around.SjnK;
					string fourthShape = this.IV9K.BjeZ(fourth);
					if (this.AllMatch(1, firstShape, secondShape, thirdShape, fourthShape) || this.AllMatch(0, firstShape, secondShape, thirdShape, fourthShape))
					{
						this.IV9K.a(first, gqw7.a(firstShape, 1));
						this.IV9K.i(first);
						shapeDirections.SetBool(first, false);
						this.IV9K.a(second, gqw7.a(secondShape, 1));
						this.IV9K.i(second);
						shapeDirections.SetBool(second, false);
						this.IV9K.a(third, gqw7.a(thirdShape, 1));
						this.IV9K.i(third);
						shapeDirections.SetBool(third, false);
						this.IV9K.a(fourth, gqw7.a(fourthShape, 1));
						this.IV9K.i(fourth);
						shapeDirections.SetBool(fourth, false);
					}
				}
				crossingNodes.fj57();
			}

			// Exact patterns are shortened here. Lengths 3 and 4 need the relevant ends free per
			// IsFreeEnd, while length 5 is shortened regardless. Both a() calls compare against
			// the shape read before either, so at most one replaces it.
			fqJR shortenedEdges = this.wV9J.Cjbp();
			while (shortenedEdges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = shortenedEdges.SjnK;
				string shape = this.IV9K.BjeZ(edge);
				int length = (shape != null) ? shape.Length : 0;
				if (length > 2)
				{
					bool sourceFree = this.IsFreeEnd(edge, true);
					bool targetFree = this.IsFreeEnd(edge, false);
					if (length == 3 && sourceFree && targetFree)
					{
						this.a(edge, shape, "<_<", "<");
						this.a(edge, shape, ">_>", ">");
					}
					else if (length == 4 && sourceFree)
					{
						this.a(edge, shape, "_<_<", "_<");
						this.a(edge, shape, "_>_>", "_>");
					}
					else if (length == 4 && targetFree)
					{
						this.a(edge, shape, "<_<_", "<_");
						this.a(edge, shape, ">_>_", ">_");
					}
					else if (length == 5)
					{
						this.a(edge, shape, "_<_<_", "_<_");
						this.a(edge, shape, "_>_>_", "_>_");
					}
				}
				shortenedEdges.fj57();
			}

			// Shapes are read after shortening. Doubled patterns such as "_<_<" are halved when
			// either direction is valid, with MarkNeighbours on the reverse only if the reverse is
			// valid. Mixed patterns such as "^>^<" change only when the edge's own direction is
			// valid.
			fqJR patternEdges = this.wV9J.Cjbp();
			while (patternEdges.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = patternEdges.SjnK;
				string shape = this.IV9K.BjeZ(edge);
				int length = (shape != null) ? shape.Length : 0;
				if (length > 3)
				{
					bool valid = this.IsShapeValid(edge, shape, shapeDirections);
					bool reverseValid = this.IsReverseShapeValid(edge, shapeDirections);
					if (valid || reverseValid)
					{
						if ("_<_<".Equals(shape))
						{
							this.ApplyShape(edge, "_<", !reverseValid, shapeDirections);
						}
						else if ("_>_>".Equals(shape))
						{
							this.ApplyShape(edge, "_>", !reverseValid, shapeDirections);
						}
						else if ("^<^<".Equals(shape))
						{
							this.ApplyShape(edge, "^<", !reverseValid, shapeDirections);
						}
						else if ("^>^>".Equals(shape))
						{
							this.ApplyShape(edge, "^>", !reverseValid, shapeDirections);
						}
						else if (valid)
						{
							if ("^>^<".Equals(shape))
							{
								this.ApplyShape(edge, "^<", true, shapeDirections);
							}
							else if ("^>^<^".Equals(shape))
							{
								this.ApplyShape(edge, "^<^", true, shapeDirections);
							}
							else if ("^<^>".Equals(shape))
							{
								this.ApplyShape(edge, "^>", true, shapeDirections);
							}
							else if ("^<^>^".Equals(shape))
							{
								this.ApplyShape(edge, "^>^", true, shapeDirections);
							}
							else if ("_>_<".Equals(shape))
							{
								this.ApplyShape(edge, "_<", true, shapeDirections);
							}
							else if ("_>_<_".Equals(shape))
							{
								this.ApplyShape(edge, "_<_", true, shapeDirections);
							}
							else if ("_<_>".Equals(shape))
							{
								this.ApplyShape(edge, "_>", true, shapeDirections);
							}
							else if ("_<_>_".Equals(shape))
							{
								this.ApplyShape(edge, "_>_", true, shapeDirections);
							}
						}
					}
				}
				patternEdges.fj57();
			}
		}

		/// <summary>
		/// Stores the shape, calls IV9K.i, then updates the flags around the edge, or around its
		/// reverse when forward is false.
		/// </summary>
		private void ApplyShape(zaldaNia.Algorithms.Edge edge, string shape, bool forward, XqXT shapeDirections)
		{
			this.IV9K.a(edge, shape);
			this.IV9K.i(edge);
			this.MarkNeighbours(edge, forward, shapeDirections);
		}

		/// <summary>
		/// A crossing end counts as free. Any other end is free when no other edge at that node
		/// starts with the same character.
		/// </summary>
		private bool IsFreeEnd(zaldaNia.Algorithms.Edge edge, bool atSource)
		{
			rAp6 node = atSource ? edge.Source : edge.Target;
			if (this.IV9K.e(node))
			{
				return true;
			}
			return this.CheckNodeShapes(edge, atSource);
		}

		/// <summary>
		/// The current edge is unflagged. Its q and p neighbours in the order are flagged when
		/// their shape starts with the same character, so IsShapeValid and CheckEnd run their full
		/// tests on them instead of passing at once.
		/// </summary>
		private void MarkNeighbours(zaldaNia.Algorithms.Edge edge, bool forward, XqXT shapeDirections)
		{
			zaldaNia.Algorithms.Edge current = forward ? edge : this.IV9K.c(edge);
			shapeDirections.SetBool(current, false);
			char first = this.IV9K.BjeZ(current)[0];
			eVYW order = this.IV9K.b();
			zaldaNia.Algorithms.Edge previous = order.q(current);
			string previousShape = this.IV9K.BjeZ(previous);
			if (previousShape != null && first == previousShape[0])
			{
				shapeDirections.SetBool(previous, true);
			}
			zaldaNia.Algorithms.Edge next = order.p(current);
			string nextShape = this.IV9K.BjeZ(next);
			if (nextShape != null && first == nextShape[0])
			{
				shapeDirections.SetBool(next, true);
			}
		}

		private bool IsReverseShapeValid(zaldaNia.Algorithms.Edge edge, XqXT shapeDirections)
		{
			zaldaNia.Algorithms.Edge reverse = this.IV9K.c(edge);
			string shape = this.IV9K.BjeZ(reverse);
			return this.IsShapeValid(reverse, shape, shapeDirections);
		}

		/// <summary>
		/// Unflagged edges and edges from a source of degree 1 pass at once. When q and p give the
		/// same edge, only one side is checked: next if the edge is a classifier start edge at its
		/// source, otherwise previous.
		/// </summary>
		private bool IsShapeValid(zaldaNia.Algorithms.Edge edge, string shape, XqXT shapeDirections)
		{
			if (!shapeDirections.GetBool(edge) || edge.Source.XApW() == 1)
			{
				return true;
			}
			eVYW order = this.IV9K.b();
			zaldaNia.Algorithms.Edge previous = order.q(edge);
			zaldaNia.Algorithms.Edge next = order.p(edge);
			if (previous == next)
			{
				zaldaNia.Algorithms.Edge first = this.edgeClassifier.a(edge.Source);
				zaldaNia.Algorithms.Edge second = this.edgeClassifier.b(edge.Source);
				if (first == edge || second == edge)
				{
					return this.AreNeighboursCompatible(shape, (zaldaNia.Algorithms.Edge)null, next, shapeDirections);
				}
				return this.AreNeighboursCompatible(shape, previous, (zaldaNia.Algorithms.Edge)null, shapeDirections);
			}
			return this.AreNeighboursCompatible(shape, previous, next, shapeDirections);
		}

		/// <summary>
		/// A neighbour whose shape starts with another character never blocks. One starting with
		/// the same character must be at least two long, with second character ^&lt;, _&gt;, &lt;_,
		/// &gt;^ on the previous side or ^&gt;, _&lt;, &lt;^, &gt;_ on the next side. So "^&lt;"
		/// fails beside a previous "^&gt;" but passes beside "^&lt;^".
		/// </summary>
		private bool AreNeighboursCompatible(string shape, zaldaNia.Algorithms.Edge previous, zaldaNia.Algorithms.Edge next, XqXT shapeDirections)
		{
			if (shape == null || shape.Length == 0)
			{
				return false;
			}
			char first = shape[0];
			if (previous != null)
			{
				string previousShape = this.IV9K.BjeZ(previous);
				if (previousShape != null && previousShape.Length > 0 && first == previousShape[0])
				{
					if (previousShape.Length == 1)
					{
						return false;
					}
					char second = previousShape[1];
					if ((first == '^' && second != '<') || (first == '_' && second != '>') || (first == '<' && second != '_') || (first == '>' && second != '^'))
					{
						return false;
					}
					// Two-character neighbours must also pass CheckEnd on their reverse, since
					// forward is false.
					if (previousShape.Length == 2 && !this.CheckEnd(previous, false, shapeDirections))
					{
						return false;
					}
				}
			}
			if (next != null)
			{
				string nextShape = this.IV9K.BjeZ(next);
				if (nextShape != null && nextShape.Length > 0 && first == nextShape[0])
				{
					if (nextShape.Length == 1)
					{
						return false;
					}
					char second = nextShape[1];
					if ((first == '^' && second != '>') || (first == '_' && second != '<') || (first == '<' && second != '^') || (first == '>' && second != '_'))
					{
						return false;
					}
					if (nextShape.Length == 2)
					{
						// On the next side the CheckEnd result is returned directly, so no later
						// test follows.
						return this.CheckEnd(next, false, shapeDirections);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Uses the same four pairs as the previous-side table in AreNeighboursCompatible; strings
		/// shorter than two never match.
		/// </summary>
		private static bool IsCornerPair(string shape)
		{
			if (shape.Length < 2)
			{
				return false;
			}
			char first = shape[0];
			char second = shape[1];
			return (first == '^' && second == '<') || (first == '_' && second == '>') || (first == '<' && second == '_') || (first == '>' && second == '^');
		}

		/// <summary>
		/// Passes for a source of degree 1 or an unflagged edge. At a source of degree above 2, a
		/// corner pair needs the next edge's shape to start differently, and any other shape needs
		/// the previous edge's shape to; a missing neighbour shape passes. Remaining cases go to
		/// CheckNodeShapes with the original edge and flag.
		/// </summary>
		private bool CheckEnd(zaldaNia.Algorithms.Edge edge, bool forward, XqXT shapeDirections)
		{
			zaldaNia.Algorithms.Edge current = forward ? edge : this.IV9K.c(edge);
			if (current.Source.XApW() == 1)
			{
				return true;
			}
			if (!shapeDirections.GetBool(current))
			{
				return true;
			}
			string shape = this.IV9K.BjeZ(current);
			if (shape != null && shape.Length > 1 && current.Source.XApW() > 2)
			{
				char first = shape[0];
				if (IsCornerPair(shape))
				{
					zaldaNia.Algorithms.Edge next = this.IV9K.b().p(current);
					string nextShape = this.IV9K.BjeZ(next);
					if (nextShape == null)
					{
						return true;
					}
					return !(nextShape[0] == first);
				}
				zaldaNia.Algorithms.Edge previous = this.IV9K.b().q(current);
				string previousShape = this.IV9K.BjeZ(previous);
				if (previousShape == null)
				{
					return true;
				}
				return !(previousShape[0] == first);
			}
			return this.CheckNodeShapes(edge, forward);
		}

		/// <summary>
		/// Degree-1 nodes pass. Otherwise the end fails when another edge at the node, other than
		/// the edge or its reverse, starts with the same character as the shape read at that end:
		/// the edge's own at the source, the reverse's at the target.
		/// </summary>
		private bool CheckNodeShapes(zaldaNia.Algorithms.Edge edge, bool atSource)
		{
			rAp6 node = atSource ? edge.Source : edge.Target;
			if (node.XApW() == 1)
			{
				return true;
			}
			zaldaNia.Algorithms.Edge reverse = this.IV9K.c(edge);
			string shape = atSource ? this.IV9K.BjeZ(edge) : this.IV9K.BjeZ(reverse);
			char first = shape[0];
			fqJR edges = node.BApE(null);
			while (edges.vj5N())
			{
				zaldaNia.Algorithms.Edge other = edges.SjnK;
				if (other != edge && other != reverse)
				{
					string otherShape = this.IV9K.BjeZ(other);
					if (otherShape != null && otherShape.Length > 0 && first == otherShape[0])
					{
						return false;
					}
				}
				edges.fj57();
			}
			return true;
		}

		/// <summary>
		/// Only an exact match of A_1 with A_2 replaces the shape with A_3 and calls IV9K.i.
		/// </summary>
		protected virtual void a(zaldaNia.Algorithms.Edge A_0, string A_1, string A_2, string A_3)
		{
			bool flag = A_1.Equals(A_2);
			if (flag)
			{
				this.IV9K.a(A_0, A_3);
				this.IV9K.i(A_0);
			}
		}

		/// <summary>
		/// All four shapes must match the same direction, and a null or one-character shape fails.
		/// </summary>
		private bool AllMatch(int direction, string first, string second, string third, string fourth)
		{
			return this.MatchesTurn(direction, first) && this.MatchesTurn(direction, second) && this.MatchesTurn(direction, third) && this.MatchesTurn(direction, fourth);
		}

		private bool MatchesTurn(int direction, string shape)
		{
			if (shape == null || shape.Length < 2)
			{
				return false;
			}
			char first = shape[0];
			char second = shape[1];
			if (first == '+')
			{
				return false;
			}
			// The four characters are listed twice, so IndexOf from firstIndex finds the second
			// character at or after the first, wrapping once. Direction 1 needs one step ("^>": 0
			// to 1, "<^": 3 to 4); otherwise three steps ("^<": 0 to 3). Equal characters give 0,
			// and a '+' second gives -1, so neither matches.
			string sequence = "^>_<^>_<";
			int firstIndex = sequence.IndexOf(first);
			int secondIndex = sequence.IndexOf(second, firstIndex);
			if (direction == 1)
			{
				return secondIndex - firstIndex == 1;
			}
			return secondIndex - firstIndex == 3;
		}

		/// <summary>
		/// Drops a character equal to the one before it, except '&lt;' and '&gt;', which are always
		/// kept; "^^&lt;&lt;_" becomes "^&lt;&lt;_".
		/// </summary>
		private string Simplify(string shape)
		{
			StringBuilder stringBuilder = new StringBuilder();
			char previous = ' ';
			for (int i = 0; i < shape.Length; i++)
			{
				char c = shape[i];
				if (c == '>' || c == '<' || c != previous)
				{
					stringBuilder.Append(c);
				}
				previous = c;
			}
			return stringBuilder.ToString();
		}

		protected LqyC wV9J;

		protected mV0i IV9K;

		protected IDataProvider nV9C;

		protected bool nV9r = false;

		/// <summary>
		/// a(edge) gives the kind, where 0 means unclassified. b(node) and a(node) give the start
		/// edges of the first- and second-kind groups.
		/// </summary>
		private kVFp edgeClassifier;

		private XqXT markedEdges;

		private XqXT excludedEdges;

		private XqXT preferredEdges;

		private NqCc nodeMarks;

		/// <summary>
		/// Passed with the result map to IV9K.a after the solver has run.
		/// </summary>
		private VVeD mode;

		private long timeLimit = long.MaxValue;

		private int solutionValue;

		internal XqXT tV9I;

		protected cVTp XV9f;

		/// <summary>
		/// Passed to the solver's d before it runs.
		/// </summary>
		private bool optionFlag = false;
	}
}
