namespace qAP9
{
	using lqzF = ykx0.lqzF;
	using zaldaNia.Algorithms;

	/// <summary>
	/// Routes edges orthogonally along predefined patterns.
	/// For each edge all combinations of source and target port candidates are tried
	/// in both directions, and the cheapest route with respect to bends, crossings,
	/// overlaps and path monotony is applied.
	/// </summary>
	public class Blvx : nAvr
	{
		private static readonly ThhK<bool> nodeSizeCheckedKey = new ThhK<bool>(typeof(Blvx), "OrthogonalPatternEdgeRouter", "OrthogonalPatternEdgeRouterNodeSizeCheckedDpKey");

		/// <summary>
		/// The default data provider key that marks the edges routed by this stage.
		/// </summary>
		[NotNull]
		public static readonly phhg<bool> Tlv5 = new phhg<bool>(typeof(Blvx), "OrthogonalPatternEdgeRouter", "DefaultAffectedEdgesDpKey");

		private bool gridRoutingEnabled;

		private fhpl gridOrigin;

		/// <summary>
		/// The grid origin in the rotated coordinate system of the path that is currently created.
		/// </summary>
		private fhpl transformedGridOrigin;

		/// <summary>
		/// The sweep events of node sides and routed segments, ordered by x coordinate.
		/// </summary>
		private System.Collections.Generic.IList<object> xSweepEvents;

		/// <summary>
		/// The sweep events of node sides and routed segments, ordered by y coordinate.
		/// </summary>
		private System.Collections.Generic.IList<object> ySweepEvents;

		/// <summary>
		/// Marks the sweep objects that were already visited while rating a segment.
		/// </summary>
		private int sweepStamp;

		private readonly Lqf3 defaultPortCandidates = new Lqf3();

		private object affectedEdgesKey;

		private IDataProvider affectedEdges;
		private double minimumDistance = 10.0;
		private double bendCost = 1;
		private double edgeCrossingCost = 5;
		private double nodeCrossingCost = 50;
		private double gridSpacing = 10;

		private double edgeOverlapCost = 0.0;

		private sbyte monotonicPathRestriction;
		private IDataProvider sourcePortCandidates;
		private IDataProvider targetPortCandidates;
		private IDataProvider sourcePortConstraints;
		private IDataProvider targetPortConstraints;
		private IDataProvider nodePortCandidateSets;

		private int rebalanceThreshold = 50;
		private int rebalanceDistance = 20;

		public Blvx() : base(null)
		{
			this.gridOrigin = new fhpl(0.0, 0.0);
			this.affectedEdgesKey = Tlv5;
			defaultPortCandidates.Add(LllN.Cll7((lqzF) 1));
			defaultPortCandidates.Add(LllN.Cll7((lqzF) 4));
			defaultPortCandidates.Add(LllN.Cll7((lqzF) 2));
			defaultPortCandidates.Add(LllN.Cll7((lqzF) 8));
			this.xSweepEvents = new Lqf3();
			this.ySweepEvents = new Lqf3();
		}

		/// <summary>
		/// Gets the restriction that determines which monotony a route must keep.
		/// </summary>
		public virtual Rl6M Vj7q()
		{
			return (Rl6M) this.monotonicPathRestriction;
		}

		/// <summary>
		/// Sets the restriction that determines which monotony a route must keep.
		/// </summary>
		public virtual void yj7l(Rl6M e)
		{
			sbyte f = (sbyte) e;
			if (f == 0 || f == 1 || f == 2 || f == 3)
			{
				this.monotonicPathRestriction = (sbyte) e;
			}
			else
			{
				throw new System.ArgumentException("Unknown monotonic path restriction: " + ((sbyte) e));
			}
		}

		private bool IsVerticalRestriction()
		{
			return this.monotonicPathRestriction == 1 || this.monotonicPathRestriction == 3;
		}

		private bool IsHorizontalRestriction()
		{
			return this.monotonicPathRestriction == 2 || this.monotonicPathRestriction == 3;
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			bool changedGraph = false;
			if (graph.ijb7(nodeSizeCheckedKey) == null)
			{
				this.ijiU(graph);
				graph.ujeh(nodeSizeCheckedKey, Jh3E.oh3x(true));
				changedGraph = true;
			}

			this.Yji9(graph);

			if (graph.vAmy() > 0)
			{
				new cle7().ApplyLayout(graph);

				this.affectedEdges = graph.ijb7(this.affectedEdgesKey);

				this.sourcePortCandidates = graph.ijb7(LllN.dllK);
				this.targetPortCandidates = graph.ijb7(LllN.sllC);
				this.sourcePortConstraints = graph.ijb7(Ulh1.Wlhm);
				this.targetPortConstraints = graph.ijb7(Ulh1.Rlhp);
				this.nodePortCandidateSets = graph.ijb7(eqUe.wqU2);

				bool reversed = false;

				this.InitializeSweepEvents(graph);

				khli timer = khli.shl7(graph);
				qqOh bestPath = new qqOh();
				for (int pass = 0; pass < 2; pass++)
				{
					for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
					{
						timer.nYq9();
						double bestCost = System.Double.MaxValue;
						bestPath.Clear();
						zaldaNia.Algorithms.Edge edge = edges.SjnK;

						if (pass == 0 && edge.gAy7())
						{
							continue;
						}
						if (pass == 1 && !edge.gAy7())
						{
							continue;
						}
						if (this.affectedEdges != null && !this.affectedEdges.GetBool(edge))
						{
							continue;
						}

						rAp6 sourceGraphNode = edge.Source, targetGraphNode = edge.Target;

						System.Collections.Generic.ICollection<object> spcList = this.GetPortCandidates(graph, edge, true);
						System.Collections.Generic.ICollection<object> tpcList = this.GetPortCandidates(graph, edge, false);
						bool timeUp = false;
						IIterator spcIter = mqf8.c<object>(spcList);
						while (spcIter.HasNext() && !timeUp)
						{
							LllN spc = (LllN) spcIter.Next();

							IIterator tpcIter = mqf8.c<object>(tpcList);
							while (tpcIter.HasNext())
							{
								LllN tpc = (LllN) tpcIter.Next();
								qqOh actualPath = this.CreatePath(graph, sourceGraphNode, targetGraphNode, spc, tpc);
								double actualcost = this.KYHZ(edge, actualPath, spc, tpc);
								if (actualcost < bestCost)
								{
									bestPath = actualPath;
									bestCost = actualcost;
									reversed = false;
								}

								// Try the same again the other way around.
								actualPath = this.CreatePath(graph, targetGraphNode, sourceGraphNode, tpc, spc);
								actualcost = this.KYHZ(edge, actualPath, tpc, spc);
								if (actualcost < bestCost)
								{
									bestPath = actualPath;
									bestCost = actualcost;
									reversed = true;
								}

								if (timer.nYq9())
								{
									timeUp = true;
									break;
								}
							}
						}

						if (bestPath.Count > 1)
						{
							if (reversed)
							{
								bestPath.LqOx();
							}
							graph.HjaB(edge, bestPath);
							this.RegisterPath(bestPath); //Add the lines we go to the horizontal/vertical lists.
						}
					}
				}
			}

			if (changedGraph)
			{
				graph.Ijbk(nodeSizeCheckedKey);
			}
		}

		/// <summary>
		/// Performs pre processing on the given graph to prepare for the routing of the edges. 
		/// </summary>
		/// <param name="g">the graph to be modified</param>
		protected virtual void ijiU([NotNull] LqyC g)
		{
			VlAI.a(g);
		}

		/// <param name="nodeSize"> the size of the node </param>
		/// <returns> port candidates at a distance from the corners on all four sides </returns>
		private System.Collections.Generic.ICollection<object> CreateBorderCandidates(eAYX nodeSize)
		{
			double penalty = 0.1;

			Lqf3 pvList = new Lqf3();

			double h = nodeSize.Vj2V, w = nodeSize.Aj2A;

			pvList.Add(LllN.nllc(-w * 0.5 + this.minimumDistance, -h * 0.5, (lqzF) 1, penalty));
			pvList.Add(LllN.nllc(w * 0.5 - this.minimumDistance, -h * 0.5, (lqzF) 1, penalty));

			pvList.Add(LllN.nllc(w * 0.5, this.minimumDistance - h * 0.5, (lqzF) 4, penalty));
			pvList.Add(LllN.nllc(w * 0.5, h * 0.5 - this.minimumDistance, (lqzF) 4, penalty));

			pvList.Add(LllN.nllc(w * 0.5 - this.minimumDistance, h * 0.5, (lqzF) 2, penalty));
			pvList.Add(LllN.nllc(-w * 0.5 + this.minimumDistance, h * 0.5, (lqzF) 2, penalty));

			pvList.Add(LllN.nllc(-w * 0.5, h * 0.5 - this.minimumDistance, (lqzF) 8, penalty));
			pvList.Add(LllN.nllc(-w * 0.5, -h * 0.5 + this.minimumDistance, (lqzF) 8, penalty));

			return pvList;
		}

		/// <returns> false if any segment is neither horizontal nor vertical </returns>
		private bool IsOrthogonal(mhpm layout)
		{
			const double tol = 0.1;
			ohmq nce = layout.ShpT();
			while (nce.vj5N())
			{
				fhpl first = nce.xYv3.mjxT;
				fhpl second = nce.xYv3.djx6;
				double dx = first.rhp3 - second.rhp3;
				double dy = first.LhpO - second.LhpO;
				if (System.Math.Abs(dx) > System.Math.Abs(tol) && System.Math.Abs(dy) > System.Math.Abs(tol))
				{
					return false;
				}
				nce.fj57();
			}
			return true;
		}

		/// <summary>
		/// Adds the horizontal and vertical lines for all nodes and the segments of edges that are not routed here.
		/// </summary>
		private void InitializeSweepEvents(LqyC graph)
		{
			ySweepEvents.Clear();
			xSweepEvents.Clear();
			IDataProvider ordinateDP = graph.ijb7(LlQv.KlQe);
			IDataProvider mpcProvider = graph.ijb7(LlQv.QlQB);
			IDataProvider aiProvider = graph.ijb7(LlQv.ilQE);

			gqJh nodes = graph.Vjbm();
			while (nodes.vj5N())
			{
				rAp6 node = nodes.qjnJ;
				eAYX nodeRect = ((LqyC) node.Graph).OjLx(node);
				double x = nodeRect.X;
				double y = nodeRect.Y;
				double w = nodeRect.Aj2A;
				double h = nodeRect.Vj2V;
				Blvx.SweepObject nodeObjectUp = new Blvx.NodeObject(node, x, y, w, h, mpcProvider, ordinateDP, aiProvider);

				//insert nodes into sweep lines
				Blvx.SweepEvent beginUp = new Blvx.SweepEvent(true, x, y, y + h, nodeObjectUp);
				Blvx.SweepEvent endUp = new Blvx.SweepEvent(false, x + w, y, y + h, nodeObjectUp);
				this.xSweepEvents.Add(beginUp); //add != insert
				this.xSweepEvents.Add(endUp);

				Blvx.SweepObject nodeObjectRight = new Blvx.NodeObject(node, y, x, h, w, mpcProvider, ordinateDP, aiProvider);
				Blvx.SweepEvent beginRight = new Blvx.SweepEvent(true, y, x, x + w, nodeObjectRight);
				Blvx.SweepEvent endRight = new Blvx.SweepEvent(false, y + h, x, x + w, nodeObjectRight);
				this.ySweepEvents.Add(beginRight); //add != insert
				this.ySweepEvents.Add(endRight);

				fqJR edgesOut = node.BApE(null);
				while (edgesOut.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgesOut.SjnK;
					if (this.affectedEdges != null && !this.affectedEdges.GetBool(edge))
					{
						fhpl prev = null;
						IIterator points = graph.njav(edge).b();
						while (points.HasNext())
						{
							fhpl curr = (fhpl) points.Next();
							if (prev != null)
							{
								fhpl left, right;
								if (curr.rhp3 <= prev.rhp3)
								{
									left = curr;
									right = prev;
								}
								else
								{
									left = prev;
									right = curr;
								}
								fhpl upper, lower;
								if (curr.LhpO <= prev.LhpO)
								{
									upper = curr;
									lower = prev;
								}
								else
								{
									upper = prev;
									lower = curr;
								}
								this.AddSegment(this.xSweepEvents, left.rhp3, left.LhpO, right.rhp3, right.LhpO);
								this.AddSegment(this.ySweepEvents, upper.LhpO, upper.rhp3, lower.LhpO, lower.rhp3);
							}
							prev = curr;
						}
					}
					edgesOut.fj57();
				}
				nodes.fj57();
			}
			
			/* sort wrt x */
			this.SortEvents(xSweepEvents);
			/* sort wrt y */
			this.SortEvents(ySweepEvents);
		}

		/// <param name="graph"> the graph that is laid out </param>
		/// <param name="edge"> an edge </param>
		/// <returns> true if the edge's nodes project on the y-axis the same interval </returns>
		private static bool OverlapsVertically(LqyC graph, zaldaNia.Algorithms.Edge edge)
		{
			rAp6 sourceNode = edge.Source, targetNode = edge.Target;
			double sy = graph.rjaO(sourceNode), ty = graph.rjaO(targetNode);
			if (sy + graph.Cjap(sourceNode) < ty)
			{
				return false;
			}
			if (ty + graph.Cjap(targetNode) < sy)
			{
				return false;
			}
			return true;
		}

		/// <param name="graph"> the graph that is laid out </param>
		/// <param name="edge"> an edge </param>
		/// <returns> true if the edge's nodes project on the x-axis the same interval </returns>
		private static bool OverlapsHorizontally(LqyC graph, zaldaNia.Algorithms.Edge edge)
		{
			rAp6 sourceNode = edge.Source, targetNode = edge.Target;
			double sx = graph.nja3(sourceNode), tx = graph.nja3(targetNode);
			if (sx + graph.rjam(sourceNode) < tx)
			{
				return false;
			}
			if (tx + graph.rjam(targetNode) < sx)
			{
				return false;
			}
			return true;
		}

		/// <param name="graph"> the graph that is laid out </param>
		/// <param name="edge"> an edge </param>
		/// <param name="sourceSide"> whether the candidates for the source end are requested </param>
		/// <returns> a list of port candidates </returns>
		private System.Collections.Generic.ICollection<object> GetPortCandidates(LqyC graph, zaldaNia.Algorithms.Edge edge, bool sourceSide)
		{
			IDataProvider candidateProvider = sourceSide ? this.sourcePortCandidates : this.targetPortCandidates;

			System.Collections.Generic.ICollection<object> cList = null;
			if (candidateProvider != null)
			{
				cList = mqfE.b(candidateProvider.Get(edge));
			}
			else
			{
				IDataProvider constraintProvider = sourceSide ? this.sourcePortConstraints : this.targetPortConstraints;
				if (constraintProvider != null)
				{
					Jlly bp = (Jlly) constraintProvider.Get(edge);
					if (bp != null)
					{
						cList = new Lqf3();
						int trueSpec = this.ToSideMask((sbyte) bp.BjIn());
						LllN cons;
						if (bp.VjIt())
						{
							fhpl offset = sourceSide ? graph.Fja2(edge) : graph.Wjab(edge);
							cons = LllN.nllc(offset.rhp3, offset.LhpO, (lqzF) trueSpec, 0.0);
						}
						else
						{
							cons = LllN.Cll7((lqzF) trueSpec);
						}
						cList.Add(cons);
					}
				}
			}

			rAp6 sourceNode = edge.Source, targetNode = edge.Target;

			if (cList == null && this.nodePortCandidateSets != null)
			{
				eqUe candidateSet = (eqUe) this.nodePortCandidateSets.Get(sourceSide ? sourceNode : targetNode);
				if (candidateSet != null)
				{
					cList = new Lqf3();
					IIterator entries = candidateSet.PjL3;
					while (entries.HasNext())
					{
						eqUe.zqUN entry = (eqUe.zqUN) entries.Next();
						cList.Add(entry.OjL9);
					}
				}
			}

			if (cList == null && (this.monotonicPathRestriction == 1 || this.monotonicPathRestriction == 2))
			{
				cList = new Lqf3();
				if (this.monotonicPathRestriction == 1 && !Blvx.OverlapsVertically(graph, edge))
				{
					bool targetAbove = graph.EjKF(targetNode) < graph.EjKF(sourceNode);
					if (sourceSide & targetAbove)
					{
						cList.Add(LllN.Cll7((lqzF) 1));
					}
					else if (sourceSide || targetAbove)
					{
						cList.Add(LllN.Cll7((lqzF) 2));
					}
					else
					{
						cList.Add(LllN.Cll7((lqzF) 1));
					}
				}
				else if (this.monotonicPathRestriction == 2 && !Blvx.OverlapsHorizontally(graph, edge))
				{
					bool sourceRight = graph.ajKU(sourceNode) > graph.ajKU(targetNode);
					if (sourceSide & sourceRight)
					{
						cList.Add(LllN.Cll7((lqzF) 8));
					}
					else if (sourceSide || sourceRight)
					{
						cList.Add(LllN.Cll7((lqzF) 4));
					}
					else
					{
						cList.Add(LllN.Cll7((lqzF) 8));
					}
				}
			}

			if (cList == null)
			{
				cList = new Lqf3(this.defaultPortCandidates);
				if (edge.gAy7())
				{
					mqf8.b<object>(cList, this.CreateBorderCandidates(graph.yj2l(sourceSide ? sourceNode : targetNode)));
				}
			}
			return this.ExpandCandidates(cList);
		}

		private int ToSideMask(sbyte side)
		{
			switch (side)
			{
				case 1:
					return 1;
				case 2:
					return 2;
				case 4:
					return 4;
				case 8:
					return 8;
				default:
					return 15;
			}
		}

		/// <summary>
		/// Splits the given port candidates into candidates for single sides.
		/// </summary>
		/// <param name="specList"> a list of port candidates </param>
		/// <returns> the expanded list </returns>
		private System.Collections.Generic.ICollection<object> ExpandCandidates(System.Collections.Generic.ICollection<object> specList)
		{
			System.Collections.Generic.ICollection<object> pcList = new Lqf3();
			if (specList == null)
			{
				pcList = this.defaultPortCandidates;
			}
			else
			{
				IIterator pcIter = mqf8.c<object>(specList);
				while (pcIter.HasNext())
				{
					LllN spc = (LllN) pcIter.Next();

					if ((spc.WjI7() & (lqzF) 1) == (lqzF) 1)
					{
						if (spc.XjIk)
						{
							pcList.Add(LllN.nllc(spc.Qjx2(), spc.VjIx(), (lqzF) 1, spc.EjIW()));
						}
						else
						{
							pcList.Add(LllN.wllk((lqzF) 1, spc.EjIW()));
						}
					}

					if ((spc.WjI7() & (lqzF) 4) == (lqzF) 4)
					{
						if (spc.XjIk)
						{
							pcList.Add(LllN.nllc(spc.Qjx2(), spc.VjIx(), (lqzF) 4, spc.EjIW()));
						}
						else
						{
							pcList.Add(LllN.wllk((lqzF) 4, spc.EjIW()));
						}
					}

					if ((spc.WjI7() & (lqzF) 2) == (lqzF) 2)
					{
						if (spc.XjIk)
						{
							pcList.Add(LllN.nllc(spc.Qjx2(), spc.VjIx(), (lqzF) 2, spc.EjIW()));
						}
						else
						{
							pcList.Add(LllN.wllk((lqzF) 2, spc.EjIW()));
						}
					}

					if ((spc.WjI7() & (lqzF) 8) == (lqzF) 8)
					{
						if (spc.XjIk)
						{
							pcList.Add(LllN.nllc(spc.Qjx2(), spc.VjIx(), (lqzF) 8, spc.EjIW()));
						}
						else
						{
							pcList.Add(LllN.wllk((lqzF) 8, spc.EjIW()));
						}
					}
				}
			}
			if (mqf8.b<object>(pcList))
			{
				pcList = this.defaultPortCandidates;
			}
			return pcList;
		}

		/// <summary>
		/// Creates a route between the given nodes. The route is built in a rotated
		/// coordinate system in which the source port lies on the upper side of the
		/// source node, and is rotated back afterwards.
		/// </summary>
		/// <param name="startNode"> edge source node </param>
		/// <param name="endNode"> edge target node </param>
		/// <param name="spc"> edge source port constraint </param>
		/// <param name="tpc"> edge target port constraint </param>
		/// <returns> a path </returns>
		private qqOh CreatePath(LqyC graph, rAp6 startNode, rAp6 endNode, LllN spc, LllN tpc)
		{
			LllN sourcePort = spc, targetPort = tpc;
			qqOh path = new qqOh();

			eAYX sourceNodeSize = graph.yj2l(startNode);
			eAYX targetNodeSize = graph.yj2l(endNode);
			int patternIndex = (int) sourcePort.WjI7();
			int targetSide = (int) targetPort.WjI7();
			double[] transformation = new double[]{1.0, 0.0, 0.0, 1.0};

			switch (patternIndex)
			{
				case 8:
					/* left */
					transformation[0] = 0.0;
					transformation[1] = 1.0;
					transformation[2] = -1.0;
					transformation[3] = 0.0;

					sourceNodeSize = new RAYx(-(sourceNodeSize.Y + sourceNodeSize.Vj2V), sourceNodeSize.X, sourceNodeSize.Vj2V, sourceNodeSize.Aj2A);
					targetNodeSize = new RAYx(-(targetNodeSize.Y + targetNodeSize.Vj2V), targetNodeSize.X, targetNodeSize.Vj2V, targetNodeSize.Aj2A);
					this.transformedGridOrigin = new fhpl(-this.gridOrigin.Y, this.gridOrigin.X);

					targetSide = this.RotateSide(targetSide, ((sbyte) 0));
					break;
				case 4:
					/* right */
					transformation[0] = 0.0;
					transformation[1] = -1.0;
					transformation[2] = 1.0;
					transformation[3] = 0.0;

					sourceNodeSize = new RAYx(sourceNodeSize.Y, -(sourceNodeSize.X + sourceNodeSize.Aj2A), sourceNodeSize.Vj2V, sourceNodeSize.Aj2A);
					targetNodeSize = new RAYx(targetNodeSize.Y, -(targetNodeSize.X + targetNodeSize.Aj2A), targetNodeSize.Vj2V, targetNodeSize.Aj2A);
					this.transformedGridOrigin = new fhpl(this.gridOrigin.Y, -this.gridOrigin.X);

					targetSide = this.RotateSide(targetSide, ((sbyte) 2));
					break;
				case 2:
					/* down */
					transformation[0] = -1.0;
					transformation[1] = 0.0;
					transformation[2] = 0.0;
					transformation[3] = -1.0;

					sourceNodeSize = new RAYx(-(sourceNodeSize.X + sourceNodeSize.Aj2A), -(sourceNodeSize.Y + sourceNodeSize.Vj2V), sourceNodeSize.Aj2A, sourceNodeSize.Vj2V);
					targetNodeSize = new RAYx(-(targetNodeSize.X + targetNodeSize.Aj2A), -(targetNodeSize.Y + targetNodeSize.Vj2V), targetNodeSize.Aj2A, targetNodeSize.Vj2V);

					this.transformedGridOrigin = new fhpl(-this.gridOrigin.X, -this.gridOrigin.Y);
					targetSide = this.RotateSide(targetSide, ((sbyte) 1));
					break;
				default:
					/* up */
					this.transformedGridOrigin = this.gridOrigin;
					break;
			}

			if (spc.XjIk)
			{
				double px = sourcePort.Qjx2() * transformation[0] + sourcePort.VjIx() * transformation[2];
				double py = sourcePort.Qjx2() * transformation[1] + sourcePort.VjIx() * transformation[3];
				sourcePort = LllN.nllc(px, py, sourcePort.WjI7(), sourcePort.EjIW());
			}
			else
			{
				sourcePort = this.CreateCenteredPort(spc, sourceNodeSize, 1);
			}

			if (tpc.XjIk)
			{
				double px = targetPort.Qjx2() * transformation[0] + targetPort.VjIx() * transformation[2];
				double py = targetPort.Qjx2() * transformation[1] + targetPort.VjIx() * transformation[3];
				targetPort = LllN.nllc(px, py, targetPort.WjI7(), targetPort.EjIW());
			}
			else
			{
				targetPort = this.CreateCenteredPort(tpc, targetNodeSize, targetSide);
			}

			sbyte direction;
			if ((object) startNode != endNode)
			{
				direction = this.GetDirection(sourceNodeSize, targetNodeSize);
			}
			else
			{
				direction = 8;
			}

			double sx = sourceNodeSize.X;
			double sy = sourceNodeSize.Y;
			double tx = targetNodeSize.X;
			double ty = targetNodeSize.Y;
			double sh = sourceNodeSize.Vj2V;
			double sw = sourceNodeSize.Aj2A;
			double th = targetNodeSize.Vj2V;
			double tw = targetNodeSize.Aj2A;

			double startX = sx + 0.5 * sw + sourcePort.Qjx2();
			double startY = sy + 0.5 * sh + sourcePort.VjIx();
			double endX = tx + 0.5 * tw + targetPort.Qjx2();
			double endY = ty + 0.5 * th + targetPort.VjIx();
			double dist = this.minimumDistance;

			path.Add(new fhpl(startX, startY));

			switch (direction)
			{
				case 0:
				{
					/* target below */
					double toSourceRight = sx + sw - startX;
					double toTargetRight = tx + tw - startX;
					double toEnd = endX - startX;
					double gapLow = sy + sh;
					double gapHigh = ty;
					double channel = this.gridRoutingEnabled ? this.Snap(sy + sh + dist, true, true) : sy + sh + dist;
					switch (targetSide)
					{
						case 4:
							this.MoveNorth(path, startY - sy + dist, true);
							this.MoveEast(path, System.Math.Max(toTargetRight, toSourceRight) + dist, true);
							this.MoveSouth(path, endY - this.LastY(path), false);
							this.MoveWest(path, this.LastX(path) - endX, false);
							break;
						case 1:
							this.MoveNorth(path, startY - sy + dist, true);
							if (toEnd > toSourceRight + dist)
							{
								this.MoveEast(path, toEnd, false);
								this.MoveSouth(path, endY - this.LastY(path), false);
							}
							else
							{
								this.MoveEast(path, toSourceRight + dist, true);
								if (this.Fits(gapLow, gapHigh, channel))
								{
									this.MoveSouth(path, sy + sh + dist - this.LastY(path), true);
								}
								else
								{
									double gap = ty - (sy + sh);
									this.MoveSouth(path, sy + sh + 0.5 * gap - this.LastY(path), false);
								}
								this.MoveWest(path, this.LastX(path) - endX, false);
								this.MoveSouth(path, endY - this.LastY(path), false);
							}
							break;
						case 2:
							this.MoveNorth(path, startY - sy + dist, true);
							if (toTargetRight > toSourceRight)
							{
								this.MoveEast(path, toTargetRight + dist, true);
							}
							else
							{
								this.MoveEast(path, toSourceRight + dist, true);
							}
							this.MoveSouth(path, ty + th + dist - this.LastY(path), true);
							this.MoveWest(path, this.LastX(path) - endX, false);
							this.MoveNorth(path, this.LastY(path) - endY, false);
							break;
						case 8:
							this.MoveNorth(path, startY - sy + dist, true);
							if (toTargetRight > toSourceRight)
							{
								this.MoveEast(path, toTargetRight + dist, true);
							}
							else
							{
								this.MoveEast(path, toSourceRight + dist, true);
							}
							this.MoveSouth(path, ty + th + dist - this.LastY(path), true);
							this.MoveWest(path, this.LastX(path) - tx + dist, true);
							this.MoveNorth(path, this.LastY(path) - endY, false);
							this.MoveEast(path, endX - this.LastX(path), false);
							break;
					}
					break;
				}
				case 1:
				{
					/* target above */
					bool leftOfTarget = startX < tx;
					bool rightOfTarget = startX > tx + tw;
					switch (targetSide)
					{
						case 1:
							if (leftOfTarget)
							{
								this.MoveNorth(path, startY - ty + dist, true);
								this.MoveEast(path, endX - startX, false);
							}
							else if (rightOfTarget)
							{
								this.MoveNorth(path, startY - ty + dist, true);
								this.MoveWest(path, startX - endX, false);
							}
							else
							{
								this.MoveNorth(path, startY - sy + dist, true);
								this.MoveEast(path, tx + tw - startX + dist, true);
								this.MoveNorth(path, sy - ty, true);
								this.MoveWest(path, this.LastX(path) - endX, false);
							}
							this.MoveSouth(path, endY - this.LastY(path), false);
							break;
						case 4:
							if (rightOfTarget)
							{
								this.MoveNorth(path, startY - endY, false);
								this.MoveWest(path, startX - endX, false);
							}
							else
							{
								this.MoveNorth(path, startY - sy + dist, true);
								this.MoveEast(path, tx + tw - startX + dist, true);
								this.MoveNorth(path, this.LastY(path) - endY, false);
								this.MoveWest(path, this.LastX(path) - endX, false);
							}
							break;
						case 8:
							if (leftOfTarget)
							{
								this.MoveNorth(path, startY - endY, false);
								this.MoveEast(path, endX - startX, false);
							}
							else
							{
								this.MoveNorth(path, startY - sy + dist, true);
								this.MoveWest(path, startX - tx + dist, true);
								this.MoveNorth(path, this.LastY(path) - endY, false);
								this.MoveEast(path, endX - this.LastX(path), false);
							}
							break;
						case 2:
						{
							double overlapLow = sx;
							if (tx > sx)
							{
								overlapLow = tx;
							}
							double overlapHigh = tx + tw;
							if (sx + sw < tx + tw)
							{
								overlapHigh = sx + sw;
							}
							double middle = overlapLow + 0.5 * (overlapHigh - overlapLow);

							if (spc.XjIk && tpc.XjIk)
							{
								if (System.Math.Abs(startX - endX) < 0.001)
								{
									this.MoveNorth(path, startY - endY, false);
								}
								else
								{
									this.MoveNorth(path, startY - sy + dist, true);
									this.MoveEast(path, endX - startX, false);
									this.MoveNorth(path, this.LastY(path) - endY, false);
								}
							}
							else if (spc.XjIk)
							{
								if (startX >= overlapLow && startX <= overlapHigh)
								{
									this.MoveNorth(path, startY - endY, false);
								}
								else
								{
									this.MoveNorth(path, startY - sy + dist, true);
									this.MoveEast(path, middle - startX, false);
									this.MoveNorth(path, sy - endY - dist, false);
								}
							}
							else if (tpc.XjIk)
							{
								if (endX >= overlapLow && endX <= overlapHigh)
								{
									path.Clear();
									path.Add(new fhpl(endX, sy));
									this.MoveNorth(path, startY - endY, false);
								}
								else
								{
									this.MoveNorth(path, startY - sy + dist, true);
									this.MoveEast(path, endX - startX, false);
									this.MoveNorth(path, sy - endY - dist, false);
								}
							}
							else
							{
								path.Clear();
								path.Add(new fhpl(middle, sy));
								this.MoveNorth(path, sy - (ty + th), false);
							}
							break;
						}
					}
					break;
				}
				case 3:
				{
					/* target left */
					double toSourceTop = startY - sy;
					double toTargetTop = startY - ty;
					double toEnd = startY - endY;
					double gapLow = tx + tw;
					double gapHigh = sx;
					double channel = this.gridRoutingEnabled ? this.Snap(sx - dist, false, true) : sx - dist;
					switch (targetSide)
					{
						case 1:
							if (toSourceTop > toTargetTop)
							{
								this.MoveNorth(path, startY - sy + dist, true);
							}
							else
							{
								this.MoveNorth(path, startY - ty + dist, true);
							}
							this.MoveWest(path, startX - endX, false);
							this.MoveSouth(path, endY - this.LastY(path), false);
							break;
						case 2:
							this.MoveNorth(path, startY - sy + dist, true);
							if (this.Fits(gapLow, gapHigh, channel))
							{
								this.MoveWest(path, startX - sx + dist, true);
								this.MoveSouth(path, ty + th + dist - this.LastY(path), true);
							}
							else
							{
								this.MoveEast(path, sx + sw - startX + dist, true);
								if (sy + sh + dist > ty + th)
								{
									this.MoveSouth(path, sy + sh + dist - this.LastY(path), true);
								}
								else
								{
									this.MoveSouth(path, ty + th + dist - this.LastY(path), true);
								}
							}
							this.MoveWest(path, this.LastX(path) - endX, false);
							this.MoveNorth(path, this.LastY(path) - endY, false);
							break;
						case 4:
							if (toEnd >= toSourceTop + dist)
							{
								this.MoveNorth(path, toEnd, false);
								this.MoveWest(path, startX - endX, false);
							}
							else
							{
								this.MoveNorth(path, toSourceTop + dist, true);
								if (this.Fits(gapLow, gapHigh, channel))
								{
									this.MoveWest(path, startX - sx + dist, true);
								}
								else
								{
									double gap = sx - (tx + tw);
									this.MoveWest(path, startX - (tx + tw) - 0.5 * gap, false);
								}
								this.MoveSouth(path, endY - this.LastY(path), false);
								this.MoveWest(path, this.LastX(path) - endX, false);
							}
							break;
						case 8:
							if (toSourceTop > toTargetTop)
							{
								this.MoveNorth(path, startY - sy + dist, true);
							}
							else
							{
								this.MoveNorth(path, startY - ty + dist, true);
							}
							this.MoveWest(path, startX - tx + dist, true);
							this.MoveSouth(path, endY - this.LastY(path), false);
							this.MoveEast(path, endX - this.LastX(path), false);
							break;
					}
					break;
				}
				case 2:
				{
					/* target right */
					double toSourceTop = startY - sy;
					double toTargetTop = startY - ty;
					double toEnd = startY - endY;
					double gapLow = sx + sw;
					double gapHigh = tx;
					double channel = this.gridRoutingEnabled ? this.Snap(sx + sw + dist, true, true) : sx + sw + dist;
					switch (targetSide)
					{
						case 2:
							this.MoveNorth(path, startY - sy + dist, true);
							if (this.Fits(gapLow, gapHigh, channel))
							{
								this.MoveEast(path, sx + sw - startX + dist, true);
								this.MoveSouth(path, ty + th + dist - this.LastY(path), true);
							}
							else
							{
								this.MoveWest(path, startX - sx + dist, true);
								if (sy + sh + dist > ty + th)
								{
									this.MoveSouth(path, sy + sh + dist - this.LastY(path), true);
								}
								else
								{
									this.MoveSouth(path, ty + th + dist - this.LastY(path), true);
								}
							}
							this.MoveEast(path, endX - this.LastX(path), false);
							this.MoveNorth(path, this.LastY(path) - endY, false);
							break;
						case 4:
							if (toSourceTop > toTargetTop)
							{
								this.MoveNorth(path, startY - sy + dist, true);
							}
							else
							{
								this.MoveNorth(path, startY - ty + dist, true);
							}
							this.MoveEast(path, tx + tw - startX + dist, true);
							this.MoveSouth(path, endY - this.LastY(path), false);
							this.MoveWest(path, this.LastX(path) - endX, false);
							break;
						case 8:
							if (toEnd >= toSourceTop + dist)
							{
								this.MoveNorth(path, toEnd, false);
								this.MoveEast(path, endX - startX, false);
							}
							else
							{
								this.MoveNorth(path, toSourceTop + dist, true);
								if (this.Fits(gapLow, gapHigh, channel))
								{
									this.MoveEast(path, sx + sw + dist - this.LastX(path), true);
								}
								else
								{
									double gap = tx - (sx + sw);
									this.MoveEast(path, tx - 0.5 * gap - this.LastX(path), false);
								}
								this.MoveSouth(path, endY - this.LastY(path), false);
								this.MoveEast(path, endX - this.LastX(path), false);
							}
							break;
						case 1:
							if (toSourceTop > toTargetTop)
							{
								this.MoveNorth(path, startY - sy + dist, true);
							}
							else
							{
								this.MoveNorth(path, startY - ty + dist, true);
							}
							this.MoveEast(path, endX - startX, false);
							this.MoveSouth(path, endY - this.LastY(path), false);
							break;
					}
					break;
				}
				case 4:
				{
					/* target below right */
					double gapLow = sx + sw;
					double gapHigh = tx;
					double channel = this.gridRoutingEnabled ? this.Snap(sx + sw + dist, true, true) : sx + sw + dist;
					switch (targetSide)
					{
						case 1:
							this.MoveNorth(path, startY - sy + dist, true);
							this.MoveEast(path, endX - startX, false);
							this.MoveSouth(path, endY - this.LastY(path), false);
							break;
						case 2:
							this.MoveNorth(path, startY - sy + dist, true);
							if (this.Fits(gapLow, gapHigh, channel))
							{
								this.MoveEast(path, sx + sw + dist - startX, true);
								this.MoveSouth(path, ty + th + dist - this.LastY(path), true);
								this.MoveEast(path, endX - this.LastX(path), false);
							}
							else
							{
								this.MoveEast(path, tx + tw + dist - startX, true);
								this.MoveSouth(path, ty + th + dist - this.LastY(path), true);
								this.MoveWest(path, this.LastX(path) - endX, false);
							}
							this.MoveNorth(path, this.LastY(path) - endY, false);
							break;
						case 4:
							this.MoveNorth(path, startY - sy + dist, true);
							this.MoveEast(path, tx + tw - startX + dist, true);
							this.MoveSouth(path, endY - this.LastY(path), false);
							this.MoveWest(path, this.LastX(path) - endX, false);
							break;
						case 8:
							this.MoveNorth(path, startY - sy + dist, true);
							if (this.Fits(gapLow, gapHigh, channel))
							{
								this.MoveEast(path, sx + sw + dist - startX, true);
							}
							else
							{
								this.MoveWest(path, startX - sx + dist, true);
							}
							this.MoveSouth(path, endY - this.LastY(path), false);
							this.MoveEast(path, endX - this.LastX(path), false);
							break;
					}
					break;
				}
				case 5:
				{
					/* target below left */
					double gapLow = tx + tw;
					double gapHigh = sx;
					double channel = this.gridRoutingEnabled ? this.Snap(sx - dist, false, true) : sx - dist;
					switch (targetSide)
					{
						case 1:
							this.MoveNorth(path, startY - sy + dist, true);
							this.MoveWest(path, startX - endX, false);
							this.MoveSouth(path, endY - this.LastY(path), false);
							break;
						case 8:
							this.MoveNorth(path, startY - sy + dist, true);
							this.MoveWest(path, startX - tx + dist, true);
							this.MoveSouth(path, endY - this.LastY(path), false);
							this.MoveEast(path, endX - this.LastX(path), false);
							break;
						case 4:
							this.MoveNorth(path, startY - sy + dist, true);
							if (this.Fits(gapLow, gapHigh, channel))
							{
								this.MoveWest(path, startX - sx + dist, true);
							}
							else
							{
								this.MoveEast(path, sx + sw - startX + dist, true);
							}
							this.MoveSouth(path, endY - this.LastY(path), false);
							this.MoveWest(path, this.LastX(path) - endX, false);
							break;
						case 2:
							this.MoveNorth(path, startY - sy + dist, true);
							if (this.Fits(gapLow, gapHigh, channel))
							{
								this.MoveWest(path, startX - sx + dist, true);
							}
							else
							{
								this.MoveEast(path, sx + sw - startX + dist, true);
							}
							this.MoveSouth(path, dist + ty + th - this.LastY(path), true);
							this.MoveWest(path, this.LastX(path) - endX, false);
							this.MoveNorth(path, this.LastY(path) - endY, false);
							break;
					}
					break;
				}
				case 6:
				{
					/* target above right */
					double gapLow = ty + th;
					double gapHigh = sy;
					double channel = this.gridRoutingEnabled ? this.Snap(sy - dist, false, false) : sy - dist;
					switch (targetSide)
					{
						case 1:
							this.MoveNorth(path, startY - ty + dist, true);
							this.MoveEast(path, endX - startX, false);
							this.MoveSouth(path, endY - this.LastY(path), false);
							break;
						case 2:
							this.MoveNorth(path, startY - sy + dist, true);
							if (this.Fits(gapLow, gapHigh, channel))
							{
								this.MoveEast(path, endX - startX, false);
							}
							else
							{
								this.MoveWest(path, startX - sx + dist, true);
								this.MoveSouth(path, sy + sh + dist - this.LastY(path), true);
								this.MoveEast(path, endX - this.LastX(path), false);
							}
							this.MoveNorth(path, this.LastY(path) - endY, false);
							break;
						case 4:
							this.MoveNorth(path, startY - sy + dist, true);
							if (this.Fits(gapLow, gapHigh, channel))
							{
								this.MoveEast(path, tx + tw - startX + dist, true);
							}
							else
							{
								this.MoveWest(path, startX - sx + dist, true);
								this.MoveSouth(path, sy + sh + dist - this.LastY(path), true);
								this.MoveEast(path, tx + tw + dist - this.LastX(path), true);
							}
							this.MoveNorth(path, this.LastY(path) - endY, false);
							this.MoveWest(path, this.LastX(path) - endX, false);
							break;
						case 8:
							this.MoveNorth(path, startY - endY, false);
							this.MoveEast(path, endX - startX, false);
							break;
					}
					break;
				}
				case 7:
				{
					/* target above left */
					double gapLow = ty + th;
					double gapHigh = sy;
					double channel = this.gridRoutingEnabled ? this.Snap(sy - dist, false, false) : sy - dist;
					switch (targetSide)
					{
						case 4:
							this.MoveNorth(path, startY - endY, false);
							this.MoveWest(path, startX - endX, false);
							break;
						case 1:
							this.MoveNorth(path, startY - ty + dist, true);
							this.MoveWest(path, startX - endX, false);
							this.MoveSouth(path, endY - this.LastY(path), false);
							break;
						case 2:
							this.MoveNorth(path, startY - sy + dist, true);
							if (this.Fits(gapLow, gapHigh, channel))
							{
								this.MoveWest(path, startX - endX, false);
							}
							else
							{
								this.MoveEast(path, sx + sw + dist - this.LastX(path), true);
								this.MoveSouth(path, sy + sh + dist - this.LastY(path), true);
								this.MoveWest(path, this.LastX(path) - endX, false);
							}
							this.MoveNorth(path, this.LastY(path) - endY, false);
							break;
						case 8:
							this.MoveNorth(path, startY - sy + dist, true);
							if (this.Fits(gapLow, gapHigh, channel))
							{
								this.MoveWest(path, startX - tx + dist, true);
							}
							else
							{
								this.MoveEast(path, sx + sw - startX + dist, true);
								this.MoveSouth(path, sy + sh + dist - this.LastY(path), true);
								this.MoveWest(path, this.LastX(path) - tx + dist, true);
							}
							this.MoveNorth(path, this.LastY(path) - endY, false);
							this.MoveEast(path, endX - this.LastX(path), false);
							break;
					}
					break;
				}
				case 8:
				{
					/* self loop */
					double margin = System.Math.Min(sh, sw) / 2.0;
					this.MoveNorth(path, startY - sy + margin, true);
					switch (targetSide)
					{
						case 1:
						{
							double dx = startX - endX;
							if (dx == 0.0)
							{
								this.MoveWest(path, startX - sx - 1.0, false);
							}
							else
							{
								this.MoveWest(path, dx, false);
							}
							this.MoveSouth(path, endY - this.LastY(path), false);
							break;
						}
						case 2:
							this.MoveWest(path, startX - sx + margin, true);
							this.MoveSouth(path, sy + sh + margin - this.LastY(path), true);
							this.MoveEast(path, endX - this.LastX(path), false);
							this.MoveNorth(path, this.LastY(path) - endY, false);
							break;
						case 4:
							this.MoveEast(path, sx + sw - startX + margin, true);
							this.MoveSouth(path, endY - this.LastY(path), false);
							this.MoveWest(path, this.LastX(path) - endX, false);
							break;
						case 8:
							this.MoveWest(path, startX - sx + margin, true);
							this.MoveSouth(path, endY - this.LastY(path), false);
							this.MoveEast(path, endX - this.LastX(path), false);
							break;
					}
					break;
				}
			}

			HhGx posBend = path.kqOD;
			while (posBend != null)
			{
				fhpl point = (fhpl) posBend.AhGX;
				posBend.AhGX = new fhpl(point.rhp3 * transformation[0] + point.LhpO * transformation[1], point.rhp3 * transformation[2] + point.LhpO * transformation[3]);
				posBend = posBend.ShGg();
			}

			return path;
		}

		/// <summary>
		/// Rates a route by its length, bends, crossings, port candidates and monotony.
		/// </summary>
		/// <param name="edge"> the routed edge </param>
		/// <param name="path"> the route </param>
		/// <param name="spc"> the source port constraint </param>
		/// <param name="tpc"> the target port constraint </param>
		/// <returns> the cost of the route </returns>
		protected virtual double KYHZ([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] qqOh path, [NotNull] LllN spc, [NotNull] LllN tpc)
		{
			double lengthRating = this.OYHQ(edge, path, spc, tpc);
			double bendRating = this.TYHS(edge, path, spc, tpc);
			double crossingRating = this.jYHz(edge, path, spc, tpc);
			double portRating = this.TYH4(edge, path, spc, tpc);
			double candidateRating = this.XYHy(edge, path, spc, tpc);

			if (Blvx.ContradictsPorts(path, spc, tpc))
			{
				candidateRating += System.Math.Min(bendRating, 5.0);
			}

			if (edge.gAy7())
			{
				return bendRating + crossingRating + portRating + candidateRating;
			}

			/* prevent comb-structures */
			double monotonicCost = 0.0;
			if (this.monotonicPathRestriction != 0)
			{
				sbyte patternType = this.GetPathType(path, spc, tpc);
				if (this.IsVerticalRestriction() && patternType != 1 && patternType != 3)
				{
					monotonicCost = 100000.0;
				}
				else if (this.IsHorizontalRestriction() && patternType != 2 && patternType != 3)
				{
					monotonicCost = 100000.0;
				}
			}

			return lengthRating + bendRating + crossingRating + candidateRating + monotonicCost;
		}

		private static bool ContradictsPorts(qqOh path, LllN spc, LllN tpc)
		{
			if (path.Count < 2)
			{
				return false;
			}

			if (!Blvx.ContradictsPort(path, spc, true))
			{
				return Blvx.ContradictsPort(path, tpc, false);
			}

			return true;
		}

		private static bool ContradictsPort(qqOh path, LllN port, bool atStart)
		{
			fhpl fp;
			fhpl sPoint;

			if (atStart)
			{
				fp = (fhpl) path.HqOL;
				sPoint = (fhpl) path.kqOD.ShGg().AhGX;
			}
			else
			{
				fp = (fhpl) path.AqOs;
				sPoint = (fhpl) path.TqOI.dhG5().AhGX;
			}

			if (System.Math.Abs(fp.X - sPoint.X) < 0.001)
			{
				if (port.WjIM((lqzF) 1))
				{
					return false;
				}
				return !port.WjIM((lqzF) 2);
			}
			if (System.Math.Abs(fp.Y - sPoint.Y) < 0.001)
			{
				if (port.WjIM((lqzF) 4))
				{
					return false;
				}
				return !port.WjIM((lqzF) 8);
			}
			return false;
		}

		/// <param name="path"> the path that resulted in routing the edge </param>
		/// <param name="spc"> the explicit port constraint for the source endpoint </param>
		/// <param name="tpc"> the explicit port constraint for the target endpoint </param>
		/// <returns> the type of this path </returns>
		private sbyte GetPathType(qqOh path, LllN spc, LllN tpc)
		{
			int[] faces = new int[4];
			fhpl prev = null;
			Blvx.Segment startFace = null, endFace = null;

			/* determine the number of segments into the four directions */
			WVYw pEnum = path.Cursor();
			while (pEnum.vj5N())
			{
				fhpl curr = (fhpl) pEnum.sj55;
				if (prev != null)
				{
					Blvx.Segment tempFace = new Blvx.Segment(prev, curr);
					faces[tempFace.Direction()]++;

					if (startFace == null)
					{
						startFace = tempFace;
					}
					endFace = tempFace;
				}
				prev = curr;
				pEnum.fj57();
			}

			bool upAndDown = faces[0] != 0 && faces[1] != 0;
			bool leftAndRight = faces[2] != 0 && faces[3] != 0;
			bool freeSource = spc.WjI7() == ((lqzF) 255);
			bool freeTarget = tpc.WjI7() == ((lqzF) 255);

			if (!upAndDown && (!freeSource || startFace.IsVertical()) && (!freeTarget || endFace.IsVertical()))
			{
				return 1;
			}
			if (!leftAndRight && !(freeSource && startFace.IsVertical()) && !(freeTarget && endFace.IsVertical()))
			{
				return 2;
			}
			if (leftAndRight || upAndDown)
			{
				return 0;
			}
			return 3;
		}

		/// <summary>
		/// Determines additional costs for the edge routing.
		/// </summary>
		/// <returns> the additional weight </returns>
		protected virtual double XYHy([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] qqOh path, [NotNull] LllN spc, [NotNull] LllN tpc)
		{
			return spc.EjIW() + tpc.EjIW();
		}

		/// <param name="edge"> the to be routed edge </param>
		/// <returns> the bend weight </returns>
		protected virtual double TYHS([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] qqOh path, [NotNull] LllN spc, [NotNull] LllN tpc)
		{
			return this.bendCost * (path.Count - 2);
		}

		/// <param name="edge"> the to be routed edge </param>
		/// <param name="path"> its path </param>
		/// <param name="spc"> its source port constraint </param>
		/// <param name="tpc"> its target port constraint </param>
		/// <returns> the port constraint rating </returns>
		protected virtual double TYH4([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] qqOh path, [NotNull] LllN spc, [NotNull] LllN tpc)
		{
			if (spc.WjI7() != tpc.WjI7())
			{
				return 0.0;
			}

			if (edge.Source == edge.Target)
			{
				return this.bendCost + 1.0;
			}

			return 0.0;
		}

		/// <param name="edge"> the graph edge </param>
		/// <param name="path"> the route </param>
		/// <param name="spc"> the source port constraint </param>
		/// <param name="tpc"> the target port constraint </param>
		/// <returns> the route length rating </returns>
		protected virtual double OYHQ([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] qqOh path, [NotNull] LllN spc, [NotNull] LllN tpc)
		{
			double visibility = 0.0;

			fhpl prev = null;
			IIterator pEnum = path.b();
			while (pEnum.HasNext())
			{
				fhpl curr = (fhpl) pEnum.Next();
				if (prev != null)
				{
					visibility += prev.XhpR(curr);
				}
				prev = curr;
			}

			if (visibility > 0.0)
			{
				return 1.0 - 1.0 / visibility;
			}
			return 0.0;
		}

		/// <param name="edge"> the graph edge </param>
		/// <param name="path"> the actual routing to the edge </param>
		/// <param name="spc"> the source port constraint </param>
		/// <param name="tpc"> the target port constraint </param>
		/// <returns> the crossing rating </returns>
		protected virtual double jYHz([NotNull] zaldaNia.Algorithms.Edge edge, [NotNull] qqOh path, [NotNull] LllN spc, [NotNull] LllN tpc)
		{
			double pathDirCost = 0.0;

			if (this.RYAl() != 0.0 || this.pYAO() != 0.0 || this.nYAG() != 0.0)
			{
				fhpl p1 = null;
				IIterator pEnum = path.b();
				while (pEnum.HasNext())
				{
					fhpl p2 = (fhpl) pEnum.Next();
					if (p1 != null)
					{
						this.sweepStamp++;
						double x1 = p2.rhp3;
						double y1 = p2.LhpO;
						double x2 = p1.rhp3;
						double y2 = p1.LhpO;

						if (System.Math.Abs(x1 - x2) <= 0.001)
						{
							/* vertical line */
							pathDirCost = this.AddCrossingCosts(edge, pathDirCost, this.xSweepEvents, x1, System.Math.Min(y1, y2), System.Math.Max(y1, y2));
						}
						else
						{
							if (System.Math.Abs(y1 - y2) <= 0.001)
							{
								/* horizontal line */
								pathDirCost = this.AddCrossingCosts(edge, pathDirCost, this.ySweepEvents, y1, System.Math.Min(x1, x2), System.Math.Max(x1, x2));
							}
							else
							{
								throw new System.InvalidOperationException("Edge is not routed orthogonally!");
							}
						}
					}
					p1 = p2;
				}
			}

			return pathDirCost;
		}

		private double AddCrossingCosts(zaldaNia.Algorithms.Edge edge, double cost, System.Collections.Generic.IList<object> events, double position, double minPeer, double maxPeer)
		{
			int i = this.FindPosition(position, events) - 1;
			if (i >= 0)
			{
				Blvx.SweepEvent x = (Blvx.SweepEvent) events[i];
				int openCount = x.openCount;
				/* sweep backwards until all open objects are seen */
				while (openCount != 0 && x != null)
				{
					if (x.isBegin)
					{
						if (x.owner.mark != this.sweepStamp)
						{
							cost += x.owner.Cost(edge, position, minPeer, maxPeer, this);
							openCount--;
						}
					}
					else
					{
						/* already closed */
						x.owner.mark = this.sweepStamp;
					}

					if (i > 0)
					{
						x = (Blvx.SweepEvent) events[--i];
					}
					else
					{
						x = null;
					}
				}
			}
			return cost;
		}

		private int FindPosition(double position, System.Collections.Generic.IList<object> events)
		{
			if (mqf8.b<object>((System.Collections.Generic.ICollection<object>) events))
			{
				return 0;
			}
			if (((Blvx.SweepEvent) events[0]).position > position)
			{
				return 0;
			}
			int lower = 0, upper = events.Count;

			do
			{
				int mid = (lower + upper) / 2;
				Blvx.SweepEvent ple = (Blvx.SweepEvent) events[mid];
				if (ple.position < position)
				{
					lower = mid;
				}
				else if (ple.position > position)
				{
					upper = mid;
				}
				else if (ple.isBegin)
				{
					lower = mid;
				}
				else
				{
					upper = mid;
				}
			}
			while (upper - lower > 1);
			return upper;
		}

		private int FindInsertIndex(Blvx.SweepEvent sweepEvent, System.Collections.Generic.IList<object> events)
		{
			if (mqf8.b<object>((System.Collections.Generic.ICollection<object>) events))
			{
				return 0;
			}
			if (((Blvx.SweepEvent) events[0]).CompareTo(sweepEvent) > 0)
			{
				return 0;
			}
			if (((Blvx.SweepEvent) events[events.Count - 1]).CompareTo(sweepEvent) < 0)
			{
				return events.Count;
			}
			int lower = 0, upper = events.Count;

			while (upper - lower > 1)
			{
				int mid = (lower + upper) / 2;
				if (((Blvx.SweepEvent) events[mid]).CompareTo(sweepEvent) <= 0)
				{
					lower = mid;
				}
				else
				{
					upper = mid;
				}
			}
			return upper;
		}

		/// <returns> true if the channel keeps the minimum distance to both bounds </returns>
		private bool Fits(double low, double high, double channel)
		{
			return channel - low >= minimumDistance && high - channel >= minimumDistance;
		}

		/// <returns> the x value of the last point </returns>
		private double LastX(qqOh path)
		{
			return ((fhpl) path.AqOs).rhp3;
		}

		/// <returns> the y value of the last point </returns>
		private double LastY(qqOh path)
		{
			return ((fhpl) path.AqOs).LhpO;
		}

		/// <param name="portConstraint"> the port constraint </param>
		/// <param name="nbox"> the node box </param>
		/// <param name="side"> the side of the node </param>
		/// <returns> the newly created port constraint in the middle of the side </returns>
		private LllN CreateCenteredPort(LllN portConstraint, eAYX nbox, int side)
		{
			double x, y;

			switch (side)
			{
				case 2:
					x = this.gridRoutingEnabled ? this.GetGridOffset(nbox.X + 0.5 * nbox.Aj2A, true) : 0.0;
					y = nbox.Vj2V * 0.5;
					break;
				case 8:
					x = -nbox.Aj2A * 0.5;
					y = this.gridRoutingEnabled ? this.GetGridOffset(nbox.Y + 0.5 * nbox.Vj2V, false) : 0.0;
					break;
				case 4:
					x = nbox.Aj2A * 0.5;
					y = this.gridRoutingEnabled ? this.GetGridOffset(nbox.Y + 0.5 * nbox.Vj2V, false) : 0.0;
					break;
				default:
					x = this.gridRoutingEnabled ? this.GetGridOffset(nbox.X + 0.5 * nbox.Aj2A, true) : 0.0;
					y = -nbox.Vj2V * 0.5;
					break;
			}

			return LllN.nllc(x, y, portConstraint.WjI7(), portConstraint.EjIW());
		}

		private double GetGridOffset(double position, bool horizontal)
		{
			if (this.gridRoutingEnabled)
			{
				if (this.gridSpacing > 0)
				{
					double lineOrigin = horizontal ? gridOrigin.X : gridOrigin.Y;
					double lineBefore = System.Math.Floor((position - lineOrigin) / this.gridSpacing) * this.gridSpacing + lineOrigin - position;
					double lineAfter = System.Math.Ceiling((position - lineOrigin) / this.gridSpacing) * this.gridSpacing + lineOrigin - position;
					return System.Math.Abs(lineBefore) < System.Math.Abs(lineAfter) ? lineBefore : lineAfter;
				}
			}
			return 0.0;
		}

		/// <param name="center"> source size </param>
		/// <param name="anchor"> target size </param>
		/// <returns> presumable direction </returns>
		private sbyte GetDirection(eAYX center, eAYX anchor)
		{
			sbyte dir = 0;

			/* normalized */
			double sx = center.X;
			double sy = center.Y;
			double sw = center.Aj2A;
			double sh = center.Vj2V;

			double tx = anchor.X;
			double ty = anchor.Y;
			double tw = anchor.Aj2A;
			double th = anchor.Vj2V;

			bool left = sx < tx && sx + sw < tx;
			bool right = sx > tx && sx > tx + tw;

			bool upper = sy < ty && sy + sh < ty;
			bool lower = sy > ty && sy > ty + th;

			if (!(left | right))
			{
				if (sy + sh < ty)
				{
					dir = 0;
				}
				else if (sy > ty + th)
				{
					dir = 1;
				}
				else if (sy < ty)
				{
					dir = 0;
				}
				else
				{
					dir = 1;
				}
			}
			else
			{
				if (!(upper | lower))
				{
					if (sx + sw < tx)
					{
						dir = 2;
					}
					else if (sx > tx + tw)
					{
						dir = 3;
					}
					else if (sx < tx)
					{
						dir = 2;
					}
					else
					{
						dir = 3;
					}
				}
				else
				{
					if (sx < tx)
					{
						if (sy < ty)
						{
							dir = 4;
						}
						else if (sy > ty)
						{
							dir = 6;
						}
					}
					else if (sx > tx)
					{
						if (sy < ty)
						{
							dir = 5;
						}
						else if (sy > ty)
						{
							dir = 7;
						}
					}
				}
			}
			return dir;
		}

		/// <param name="specType"> a side mask </param>
		/// <returns> the side as flags in the order north, east, south, west </returns>
		private static bool[] ToSideFlags(int specType)
		{
			bool[] angleList = new bool[4];

			if ((specType & 1) != 0)
			{
				angleList[0] = true;
				return angleList;
			}

			if ((specType & 4) != 0)
			{
				angleList[1] = true;
				return angleList;
			}

			if ((specType & 2) != 0)
			{
				angleList[2] = true;
				return angleList;
			}

			if ((specType & 8) != 0)
			{
				angleList[3] = true;
				return angleList;
			}

			return angleList;
		}

		/// <param name="flags"> the side as flags in the order north, east, south, west </param>
		/// <returns> the side mask </returns>
		private static int FromSideFlags(bool[] flags)
		{
			int side = 0;

			if (flags[0])
			{
				side |= 1;
				return side;
			}
			if (flags[1])
			{
				side |= 4;
				return side;
			}
			if (flags[2])
			{
				side |= 2;
				return side;
			}
			if (flags[3])
			{
				side |= 8;
				return side;
			}

			return side;
		}

		/// <summary>
		/// Converts a given side to its rotated pendant.
		/// </summary>
		/// <param name="specType"> the side mask </param>
		/// <param name="angle"> the rotation angle </param>
		/// <returns> the rotated side mask </returns>
		private int RotateSide(int specType, sbyte angle)
		{
			bool[] circrotated = Blvx.ToSideFlags(specType);
			int j;

			for (j = 0; j < circrotated.Length; j++)
			{
				if (circrotated[j])
				{
					break;
				}
			}
			if (j < circrotated.Length)
			{
				int inext;
				switch (angle)
				{
					case 2:
						inext = (j + 3) % circrotated.Length;
						break;
					case 0:
						inext = (j + 1) % circrotated.Length;
						break;
					case 1:
						inext = (j + 2) % circrotated.Length;
						break;
					default:
						throw new System.ArgumentException("Undefined angle given: " + angle);
				}
				circrotated[inext] = true;
				circrotated[j] = false;
			}

			return Blvx.FromSideFlags(circrotated);
		}

		/// <param name="position"> position to be rounded </param>
		/// <param name="roundUp"> whether to round up or down </param>
		/// <param name="horizontal"> whether the position is an x coordinate </param>
		/// <returns> the position snapped to the grid </returns>
		private double Snap(double position, bool roundUp, bool horizontal)
		{
			if (this.gridRoutingEnabled)
			{
				double dst = horizontal ? this.transformedGridOrigin.rhp3 : this.transformedGridOrigin.LhpO;
				if (roundUp)
				{
					return System.Math.Ceiling((position - dst) / this.gridSpacing) * this.gridSpacing + dst;
				}
				return System.Math.Floor((position - dst) / this.gridSpacing) * this.gridSpacing + dst;
			}
			return position;
		}

		/// <param name="path"> the path to expand </param>
		/// <param name="dist"> the expansion distance </param>
		/// <param name="snap"> whether the new point is snapped to the grid </param>
		private void MoveSouth(qqOh path, double dist, bool snap)
		{
			double x = this.LastX(path);
			double y = this.LastY(path);
			double newy;
			if (snap && this.gridRoutingEnabled)
			{
				newy = this.Snap(y + dist, true, false);
			}
			else
			{
				newy = y + dist;
			}
			if (newy != y)
			{
				path.Add(new fhpl(x, newy));
			}
		}

		/// <param name="path"> the path to expand </param>
		/// <param name="dist"> the expansion distance </param>
		/// <param name="snap"> whether the new point is snapped to the grid </param>
		private void MoveWest(qqOh path, double dist, bool snap)
		{
			double x = this.LastX(path);
			double y = this.LastY(path);
			double newx;
			if (snap && this.gridRoutingEnabled)
			{
				newx = this.Snap(x - dist, false, true);
			}
			else
			{
				newx = x - dist;
			}
			if (newx != x)
			{
				path.Add(new fhpl(newx, y));
			}
		}

		/// <param name="path"> the path to expand </param>
		/// <param name="dist"> the expansion distance </param>
		/// <param name="snap"> whether the new point is snapped to the grid </param>
		private void MoveEast(qqOh path, double dist, bool snap)
		{
			double x = this.LastX(path);
			double y = this.LastY(path);
			double newx;
			if (snap && this.gridRoutingEnabled)
			{
				newx = this.Snap(x + dist, true, true);
			}
			else
			{
				newx = x + dist;
			}
			if (newx != x)
			{
				path.Add(new fhpl(newx, y));
			}
		}

		/// <param name="path"> the path to expand </param>
		/// <param name="dist"> the expansion distance </param>
		/// <param name="snap"> whether the new point is snapped to the grid </param>
		private void MoveNorth(qqOh path, double dist, bool snap)
		{
			double x = this.LastX(path);
			double y = this.LastY(path);
			double newy;
			if (snap && this.gridRoutingEnabled)
			{
				newy = this.Snap(y - dist, false, false);
			}
			else
			{
				newy = y - dist;
			}
			if (newy != y)
			{
				path.Add(new fhpl(x, newy));
			}
		}

		/// <summary>
		/// Adds the given line segment to the list of line segments for
		/// the sweep line algorithm.
		/// </summary>
		/// <param name="list"> the list of line segments </param>
		/// <param name="u1"> the projection coordinate of the first point </param>
		/// <param name="v1"> the other coordinate of the first point </param>
		/// <param name="u2"> the projection coordinate of the second point </param>
		/// <param name="v2"> the other coordinate of the second point </param>
		private void AddSegment(System.Collections.Generic.IList<object> list, double u1, double v1, double u2, double v2)
		{
			Blvx.SweepObject edgeObject = new Blvx.EdgeObject(u1, v1, u2, v2);
			double lower = System.Math.Min(v1, v2);
			double higher = System.Math.Max(v1, v2);
			Blvx.SweepEvent begin = new Blvx.SweepEvent(true, u1, lower, higher, edgeObject);
			Blvx.SweepEvent end = new Blvx.SweepEvent(false, u2, lower, higher, edgeObject);
			list.Add(begin); //not insert!!!
			list.Add(end);
		}

		/// <summary>
		/// Sorts the given sweep events and computes the number of open objects at each event.
		/// </summary>
		/// <param name="sortMe"> the sweep events </param>
		private void SortEvents(System.Collections.Generic.IList<object> sortMe)
		{
			Eqfc.a(sortMe, (System.Collections.Generic.IComparer<object>) null);
			Blvx.ActiveList activeEdges = new Blvx.ActiveList();
			int openCount = 0;
			int sum = 0;
			double last = double.MinValue;

			for (int i = 0; i < sortMe.Count; i++)
			{
				Blvx.SweepEvent elem = (Blvx.SweepEvent) sortMe[i];

				if (elem.position > last && sum > this.rebalanceThreshold)
				{
					/* close and reopen objects that have been open for too long */
					System.Collections.Generic.IList<object> restart = new Lqf3();

					IIterator restartIter = activeEdges.Iterator();
					while (restartIter.HasNext())
					{
						Blvx.SweepObject activeObject = (Blvx.SweepObject) restartIter.Next();
						if (i - activeObject.mark > this.rebalanceDistance)
						{
							restart.Add(activeObject);

							Blvx.SweepEvent closing = activeObject.CreateEvent(false, elem.position);
							closing.openCount = --openCount;
							sortMe.Insert(i, closing);
							sum -= i - activeObject.mark;
							i++;
						}
					}

					for (int j = restart.Count - 1; j >= 0; j--)
					{
						Blvx.SweepObject restartedObject = (Blvx.SweepObject) restart[j];
						Blvx.SweepEvent opening = restartedObject.CreateEvent(true, elem.position);
						opening.openCount = ++openCount;
						sortMe.Insert(i, opening);
						restartedObject.mark = i;
						i++;
						sum += openCount;
					}
				}

				last = elem.position;
				if (elem.isBegin)
				{
					activeEdges.Add(elem.owner);
					elem.owner.mark = i;
					openCount++;
				}
				else
				{
					activeEdges.Remove(elem.owner);
					sum -= i - elem.owner.mark;
					elem.owner.mark = 0;
					openCount--;
				}
				sum += openCount;
				elem.openCount = openCount;
			}
		}

		/// <summary>
		/// Adds the segments of the given path to the sweep events.
		/// </summary>
		/// <param name="path"> the routed path </param>
		private void RegisterPath(qqOh path)
		{
			fhpl pfp = null;
			IIterator piter = path.b();
			while (piter.HasNext())
			{
				fhpl p = (fhpl) piter.Next();
				if (pfp != null)
				{
					this.InsertSegment(new fhpl(p.LhpO, p.rhp3), new fhpl(pfp.LhpO, pfp.rhp3), this.ySweepEvents);
					this.InsertSegment(p, pfp, this.xSweepEvents);
				}
				pfp = p;
			}
		}

		/// <summary>
		/// Inserts the given line in the given sorted list of sweep events
		/// and updates the open counts.
		/// </summary>
		/// <param name="p1"> a point </param>
		/// <param name="p2"> a point </param>
		/// <param name="list"> the list that should include the line </param>
		private void InsertSegment(fhpl p1, fhpl p2, System.Collections.Generic.IList<object> list)
		{
			fhpl first, second;
			if (p1.rhp3 <= p2.rhp3)
			{
				first = p1;
				second = p2;
			}
			else
			{
				first = p2;
				second = p1;
			}

			double x1 = first.X;
			double y1 = first.Y;
			double x2 = second.X;
			double y2 = second.Y;
			Blvx.SweepObject edgeObject = new Blvx.EdgeObject(x1, y1, x2, y2);
			Blvx.SweepEvent begin = new Blvx.SweepEvent(true, x1, y1, y2, edgeObject);
			Blvx.SweepEvent end = new Blvx.SweepEvent(false, x2, y2, y1, edgeObject);

			int endPos = this.FindInsertIndex(end, list);
			int beginPos = this.FindInsertIndex(begin, list);
			end.openCount = endPos > 0 ? ((Blvx.SweepEvent) list[endPos - 1]).openCount : 0;
			for (int k = beginPos; k < endPos; k++)
			{
				((Blvx.SweepEvent) list[k]).openCount++;
			}
			int openBefore = beginPos > 0 ? ((Blvx.SweepEvent) list[beginPos - 1]).openCount : 0;
			begin.openCount = openBefore + 1;

			list.Insert(endPos, end);
			list.Insert(beginPos, begin);
		}

		/// <param name="pList"> the list of sweep events to check </param>
		private void CheckEvents(System.Collections.Generic.IList<object> pList)
		{
			//Sorted check!
			for (int i = 1; i < pList.Count; i++)
			{
				Blvx.SweepEvent left = (Blvx.SweepEvent) pList[(i - 1)], right = (Blvx.SweepEvent) pList[(i)];
				if (left.position > right.position)
				{
					throw new System.Exception("Ah!");
				}
				left.CompareTo(right);
			}

			//Open count check...
			int pEdges = 0;
			for (int i = 0; i < pList.Count; i++)
			{
				Blvx.SweepEvent b = (Blvx.SweepEvent) pList[i];
				if (b.isBegin)
				{
					pEdges++;
				}
				else
				{
					pEdges--;
				}
				if (b.openCount != pEdges)
				{
					throw new System.Exception("Uh!");
				}
			}
		}

		/// <summary>
		/// Gets or sets the data provider key that marks the edges routed by this stage.
		/// If no data is registered for the key, all edges are routed.
		/// </summary>
		[NotNull]
		public virtual object PjkK
		{
			get
			{
				return this.affectedEdgesKey;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("The given data provider key is null.");
				}
				this.affectedEdgesKey = value;
			}
		}

		/// <summary>
		/// Gets the minimum distance of edges and nodes.
		/// </summary>
		/// <returns> the minimum distance </returns>
		public virtual double bYHC()
		{
			return this.minimumDistance;
		}

		/// <summary>
		/// Sets the minimum distance of edges and nodes.
		/// </summary>
		public virtual void aYHr(double e)
		{
			if (e < 0.0)
			{
				throw new System.ArgumentException("Minimum distance must not be negative: " + e);
			}
			this.minimumDistance = e;
		}

		/// <summary>
		/// Gets the grid spacing for bend points.
		/// </summary>
		/// <returns>
		/// the spacing between two horizontal or two vertical grid lines.
		/// </returns>
		public virtual double Xjgu()
		{
			return this.gridSpacing;
		}

		/// <summary>
		/// Sets the grid spacing for bend points.
		/// </summary>
		public virtual void djg3(double e)
		{
			if (e < 2.0)
			{
				throw new System.ArgumentException("Grid spacing may not be less than 2 but is " + e + ".");
			}
			this.gridSpacing = e;
		}

		/// <summary>
		/// Gets or sets the grid origin.
		/// </summary>
		/// <returns> the grid origin </returns>
		[NotNull]
		public virtual fhpl NYAH
		{
			get
			{
				return this.gridOrigin;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentException("Grid origin must not be null.");
				}
				this.gridOrigin = value;
			}
		}

		/// <summary>
		/// Gets whether the routes are aligned to the grid.
		/// </summary>
		public virtual bool Mjzf()
		{
			return this.gridRoutingEnabled;
		}

		/// <summary>
		/// Sets whether the routes are aligned to the grid.
		/// </summary>
		public virtual void rjzw(bool e)
		{
			this.gridRoutingEnabled = e;
		}

		/// <summary>
		/// Gets the cost for an edge crossing. The value is greater than or equal to zero.
		/// </summary>
		public virtual double RYAl()
		{
			return this.edgeCrossingCost;
		}

		/// <summary>
		/// Sets the cost for an edge crossing.
		/// </summary>
		public virtual void kYAh(double e)
		{
			if (e < 0.0)
			{
				throw new System.ArgumentException("Negative edge crossing cost: " + e);
			}
			this.edgeCrossingCost = e;
		}

		/// <summary>
		/// Gets the cost for crossing a node. The value is greater than or equal to zero.
		/// </summary>
		public virtual double nYAG()
		{
			return this.nodeCrossingCost;
		}

		/// <summary>
		/// Sets the cost for crossing a node.
		/// </summary>
		public virtual void nYAP(double e)
		{
			if (e < 0.0)
			{
				throw new System.ArgumentException("Negative node crossing cost: " + e);
			}
			this.nodeCrossingCost = e;
		}

		/// <summary>
		/// Gets the cost for a bend. The value is greater than or equal to zero.
		/// </summary>
		public virtual double FYAY()
		{
			return this.bendCost;
		}

		/// <summary>
		/// Sets the cost for a bend.
		/// </summary>
		public virtual void XYAu(double e)
		{
			if (e < 0.0)
			{
				throw new System.ArgumentException("Negative bend cost: " + e);
			}
			this.bendCost = e;
		}

		/// <summary>
		/// Gets the cost for overlapping routes. The value is greater than or equal to zero.
		/// </summary>
		public virtual double pYAO()
		{
			return this.edgeOverlapCost;
		}

		/// <summary>
		/// Sets the cost for overlapping routes.
		/// </summary>
		public virtual void IYA1(double e)
		{
			if (e < 0.0)
			{
				throw new System.ArgumentException("Negative edge overlap cost: " + e);
			}
			this.edgeOverlapCost = e;
		}

		/// <summary>
		/// A straight segment of a route.
		/// </summary>
		private class Segment
		{
			private fhpl start;
			private fhpl end;

			internal Segment(fhpl sp, fhpl ep)
			{
				this.start = sp;
				this.end = ep;
			}

			internal bool IsVertical()
			{
				return start.rhp3 == end.rhp3;
			}

			internal virtual bool IsUpward()
			{
				return this.IsVertical() && this.start.LhpO > this.end.LhpO;
			}

			internal virtual bool IsDownward()
			{
				return this.IsVertical() && this.start.LhpO < this.end.LhpO;
			}

			internal virtual bool IsRightward()
			{
				return !this.IsVertical() && this.start.rhp3 < this.end.rhp3;
			}

			internal virtual bool IsLeftward()
			{
				return !this.IsVertical() && this.start.rhp3 > this.end.rhp3;
			}

			/// <returns> the direction index </returns>
			internal virtual int Direction()
			{
				if (this.IsUpward())
				{
					return 0;
				}
				if (this.IsDownward())
				{
					return 1;
				}
				if (this.IsLeftward())
				{
					return 2;
				}
				return 3;
			}
		}

		/// <summary>
		/// The list of active sweep objects in insertion order.
		/// </summary>
		private class ActiveList
		{
			/// <summary>
			/// Maps objects to their cells in the active list.
			/// </summary>
			internal readonly System.Collections.Generic.IDictionary<object, object> cells;

			/// <summary>
			/// The active objects.
			/// </summary>
			internal readonly qqOh items;

			internal ActiveList()
			{
				this.cells = new Bqwq();
				this.items = new qqOh();
			}

			internal virtual void Clear()
			{
				this.cells.Clear();
				this.items.Clear();
			}

			/// <summary>
			/// Adds the given object to the active list.
			/// </summary>
			/// <param name="o"> the object to insert </param>
			internal virtual void Add(object o)
			{
				if (!this.cells.ContainsKey(o))
				{
					HhGx cell = this.items.bqOR(o);
					this.cells[o] = cell;
				}
			}

			/// <summary>
			/// Removes the given object from the active list.
			/// </summary>
			/// <param name="o"> the object to remove </param>
			internal virtual void Remove(object o)
			{
				if (this.cells.ContainsKey(o))
				{
					HhGx cell = (HhGx) mqf8.a<object, object>(this.cells, o);
					this.items.WqOM(cell);
				}
			}

			/// <returns> the iterator for the active list </returns>
			internal virtual IIterator Iterator()
			{
				return this.items.b();
			}
		}

		/// <summary>
		/// The graphical objects used in the sweep line algorithm.
		/// </summary>
		internal abstract class SweepObject
		{
			/// <summary>
			/// The index of the opening event or the stamp of the last visit.
			/// </summary>
			internal int mark;

			/// <param name="edge"> the graph edge </param>
			/// <param name="position"> the projection position </param>
			/// <param name="minPeer"> the lower coordinate </param>
			/// <param name="maxPeer"> the higher coordinate </param>
			/// <param name="router"> the router providing the costs </param>
			/// <returns> the crossing cost </returns>
			internal abstract double Cost(zaldaNia.Algorithms.Edge edge, double position, double minPeer, double maxPeer, Blvx router);

			/// <param name="isBeginEvent"> <c>true</c> for begin events </param>
			/// <param name="position"> the projection value </param>
			/// <returns> a new sweep event </returns>
			internal abstract Blvx.SweepEvent CreateEvent(bool isBeginEvent, double position);
		}

		/// <summary>
		/// A small class representing a node.
		/// </summary>
		internal class NodeObject : Blvx.SweepObject
		{
			private readonly rAp6 node;
			private readonly double minU;
			private readonly double minV;
			private readonly double maxU;
			private readonly double maxV;
			private readonly IDataProvider groupProvider;
			private readonly IDataProvider nodeFilter;
			private readonly IDataProvider edgeGroupProvider;

			/// <param name="node"> the represented node </param>
			/// <param name="u"> the coordinate along the projection axis </param>
			/// <param name="v"> the other coordinate </param>
			/// <param name="du"> the extent along the projection axis </param>
			/// <param name="dv"> the other extent </param>
			internal NodeObject(rAp6 node, double u, double v, double du, double dv, IDataProvider groupProvider, IDataProvider nodeFilter, IDataProvider edgeGroupProvider)
			{
				this.node = node;
				this.minU = u;
				this.minV = v;
				this.maxU = du + u;
				this.maxV = dv + v;
				this.groupProvider = groupProvider;
				this.nodeFilter = nodeFilter;
				this.edgeGroupProvider = edgeGroupProvider;
			}

			internal override double Cost(zaldaNia.Algorithms.Edge edge, double position, double minPeer, double maxPeer, Blvx router)
			{
				rAp6 sourceNode = edge.Source, targetNode = edge.Target;
				if (this.groupProvider != null && this.edgeGroupProvider != null && this.nodeFilter != null && this.nodeFilter.GetBool(this.node))
				{
					object group = this.groupProvider.Get(this.node);
					object sourceGroup = this.edgeGroupProvider.Get(sourceNode);
					object targetGroup = this.edgeGroupProvider.Get(targetNode);
					if (sourceGroup != null && sourceGroup.Equals(group))
					{
						return 0.0;
					}
					if (targetGroup != null && targetGroup.Equals(group))
					{
						return 0.0;
					}
				}

				if ((object) this.node == (object) sourceNode || (object) this.node == (object) targetNode)
				{
					return 0.0;
				}

				if (position >= this.minU && position <= this.maxU && minPeer <= this.maxV && maxPeer >= this.minV)
				{
					return router.nYAG();
				}

				return 0.0;
			}

			internal override Blvx.SweepEvent CreateEvent(bool isBeginEvent, double position)
			{
				return new Blvx.SweepEvent(isBeginEvent, position, this.minV, this.maxV, this);
			}

			public override string ToString()
			{
				return "NodeObject{node=" + this.node + "}";
			}
		}

		/// <summary>
		/// A small class representing an edge segment.
		/// </summary>
		internal class EdgeObject : Blvx.SweepObject
		{
			/// <summary>
			/// The points defining the edge segment.
			/// </summary>
			private readonly double startU;
			private readonly double startV;
			private readonly double endU;
			private readonly double endV;

			/// <param name="su"> start point coordinate along the projection axis </param>
			/// <param name="sv"> start point other coordinate </param>
			/// <param name="eu"> end point coordinate along the projection axis </param>
			/// <param name="ev"> end point other coordinate </param>
			internal EdgeObject(double su, double sv, double eu, double ev)
			{
				this.startU = su;
				this.startV = sv;
				this.endU = eu;
				this.endV = ev;
			}

			public override string ToString()
			{
				return "EdgeObject{}";
			}

			internal override Blvx.SweepEvent CreateEvent(bool isBeginEvent, double position)
			{
				return new Blvx.SweepEvent(isBeginEvent, position, System.Math.Min(this.startV, this.endV), System.Math.Max(this.startV, this.endV), this);
			}

			/// <summary>
			/// Rates a crossing or an overlap of this segment with the given line.
			/// </summary>
			internal override double Cost(zaldaNia.Algorithms.Edge edge, double position, double minPeer, double maxPeer, Blvx router)
			{
				if (maxPeer < this.startV && maxPeer < this.endV)
				{
					return 0.0;
				}
				if (minPeer > this.startV && minPeer > this.endV)
				{
					return 0.0;
				}

				double crossingCost = router.RYAl();
				if (this.endU == this.startU)
				{
					/* parallel segment */
					double overlapCost = router.pYAO();
					if (this.endV > this.startV)
					{
						return minPeer <= this.endV && maxPeer >= this.startV ? overlapCost : 0.0;
					}
					return minPeer <= this.startV && maxPeer >= this.endV ? overlapCost : 0.0;
				}

				double f = (this.endV - this.startV) / (this.endU - this.startU);
				double v = this.startV + f * (position - this.startU);
				if (v <= maxPeer && v >= minPeer)
				{
					return crossingCost;
				}
				return 0.0;
			}
		}

		/// <summary>
		/// A small class representing the sweep events for a node or an edge.
		/// </summary>
		internal class SweepEvent : System.IComparable
		{
			/// <summary>
			/// Specifies whether this event denotes a begin event.
			/// </summary>
			internal readonly bool isBegin;

			/// <summary>
			/// The projection coordinate and the range of the event.
			/// </summary>
			internal readonly double position;
			internal readonly double lower;
			internal readonly double upper;

			/// <summary>
			/// The number of open objects at the position of this event.
			/// </summary>
			internal int openCount;

			/// <summary>
			/// The corresponding graphical object.
			/// </summary>
			internal readonly Blvx.SweepObject owner;

			/// <param name="begin"> <c>true</c> for begin events </param>
			/// <param name="goe"> the corresponding object </param>
			internal SweepEvent(bool begin, Blvx.SweepObject goe) : this(begin, 0.0, 0.0, 0.0, goe)
			{
			}

			/// <param name="begin"> <c>true</c> for begin events </param>
			/// <param name="x"> the projecting value </param>
			/// <param name="s"> the lower range </param>
			/// <param name="e"> the upper range </param>
			/// <param name="goe"> the corresponding object </param>
			internal SweepEvent(bool begin, double x, double s, double e, Blvx.SweepObject goe)
			{
				this.isBegin = begin;
				this.owner = goe;
				this.position = x;
				if (s < e)
				{
					this.lower = s;
					this.upper = e;
				}
				else
				{
					this.lower = e;
					this.upper = s;
				}
			}

			/// <param name="obj"> the other compared object </param>
			/// <returns> the comparison result </returns>
			public virtual int CompareTo(object obj)
			{
				Blvx.SweepEvent y = (Blvx.SweepEvent) obj;
				int compare = aA0I.uA6H(this.position, y.position);
				if (compare != 0)
				{
					return compare;
				}
				// begin events precede end events
				if (this.isBegin)
				{
					if (!y.isBegin)
					{
						return -1;
					}
					return 0;
				}
				return y.isBegin ? 1 : 0;
			}

			public override string ToString()
			{
				return "Event{open=" + this.isBegin + ", x=" + this.position + ", yBegin=" + this.lower + ", yEnd=" + this.upper + ", openEventCount=" + this.openCount + ", graphicalObject=" + this.owner + "}";
			}
		}
	}
}
