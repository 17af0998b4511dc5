namespace qAP9
{
	/// <summary>
	/// A layout stage that routes the affected edges with an edge router. When the hints ask for it,
	/// edges that run between vertically separated nodes get port constraints and channel settings
	/// that let them leave and enter their nodes vertically.
	/// </summary>
	internal class EdgeRoutingStage : LAzs
	{
		private readonly bALm router;

		/// <summary>
		/// Creates the stage together with the edge router that does the actual work.
		/// </summary>
		internal EdgeRoutingStage()
		{
			this.router = new bALm(null);
			this.router.PjkK = wAnP.OAnF;
		}

		/// <summary>
		/// Configures the edge router depending on the given hints.
		/// </summary>
		/// <param name="hints"> the hints that determine the configuration </param>
		public virtual void tjxX(QVAM hints)
		{
			this.router.ijkS(4);
			qAKz data = this.router.PjkT;
			if (hints.c() == 0)
			{
				data.vj7R(EdgeRouteStyle.Orthogonal);
			}
			else if (hints.c() == 4)
			{
				data.vj7R(EdgeRouteStyle.Octilinear);
			}
			data.wj7H(5);
			data.yj7l(hints.g() ? Rl6M.Vertical : Rl6M.None);
		}

		/// <summary>
		/// Returns the edge router that does the work of this stage.
		/// </summary>
		/// <returns> the algorithm that does the actual work of edge routing </returns>
		public virtual jAYF bjxC()
		{
			return router;
		}

		/// <summary>
		/// Routes the affected edges. If the hints ask for vertical routing, edges between nodes that are
		/// far enough apart vertically get port constraints on the facing sides of their nodes, unless
		/// constraints or candidates already exist for them. The original data is restored afterwards.
		/// </summary>
		/// <param name="hints"> the hints of this stage </param>
		/// <param name="affectedEdges"> the edges that are to be routed </param>
		public virtual void njxJ(QVAM hints, IDataProvider affectedEdges)
		{
			LqyC graph = hints.h();

			IDataProvider sourceConstraints = graph.ijb7(Ulh1.Wlhm);
			IDataProvider targetConstraints = graph.ijb7(Ulh1.Rlhp);

			IDataProvider sourceCandidates = graph.ijb7(LllN.dllK);
			IDataProvider targetCandidates = graph.ijb7(LllN.sllC);
			IDataProvider edgeDataProvider = graph.ijb7(bALm.pALU);
			if (hints.g())
			{
				IDataProvider scopeEdges = graph.ijb7(wAnP.nAn9);

				qAKz verticalData = this.router.PjkT.YjbH();
				verticalData.yj7l(Rl6M.Vertical);
				qAKz plainData = verticalData.YjbH();
				plainData.yj7l(Rl6M.None);

				XqXT edgeData = uhOT.ahOd();

				graph.ujeh(bALm.pALU, edgeData);

				NqCc newSourceConstraints = uhOT.chOk();
				NqCc newTargetConstraints = uhOT.chOk();
				graph.ujeh(Ulh1.Wlhm, sourceConstraints != null ? (IDataProvider)new gqDh(newSourceConstraints, sourceConstraints) : newSourceConstraints);
				graph.ujeh(Ulh1.Rlhp, targetConstraints != null ? (IDataProvider)new gqDh(newTargetConstraints, targetConstraints) : newTargetConstraints);

				for (fqJR edges = graph.Cjbp(); edges.vj5N(); edges.fj57())
				{
					zaldaNia.Algorithms.Edge edge = edges.SjnK;
					bool inScope = scopeEdges == null || scopeEdges.GetBool(edge);

					qAKz data;
					if (edgeDataProvider == null || edgeDataProvider.Get(edge) == null)
					{
						data = inScope ? verticalData : plainData;
					}
					else
					{
						data = ((qAKz) edgeDataProvider.Get(edge)).YjbH();
						data.yj7l(inScope ? Rl6M.Vertical : Rl6M.None);
					}
					double requiredSpace = data.ljNy() + data.ajN4() + 5;
					Wlql sourceInfo = Wlql.xlqR(graph, edge.Source);
					Wlql targetInfo = Wlql.xlqR(graph, edge.Target);
					if (graph.EjKF(edge.Source) < graph.EjKF(edge.Target))
					{
						requiredSpace += sourceInfo.Mlq3 + targetInfo.ilqY;
					}
					else
					{
						requiredSpace += sourceInfo.ilqY + targetInfo.Mlq3;
					}

					if (affectedEdges.GetBool(edge) && inScope && EdgeRoutingStage.GetVerticalGap(edge, graph) >= requiredSpace)
					{
						bool sourceAbove = graph.EjKF(edge.Source) < graph.EjKF(edge.Target);
						if (!wAnP.a(edge, sourceConstraints) && !wAnP.b(edge, sourceCandidates))
						{
							newSourceConstraints.Set(edge, Jlly.Create(sourceAbove ? Nqzi.South : Nqzi.North, false));
						}
						if (!wAnP.a(edge, targetConstraints) && !wAnP.b(edge, targetCandidates))
						{
							newTargetConstraints.Set(edge, Jlly.Create(sourceAbove ? Nqzi.North : Nqzi.South, false));
						}
					}
				}
			}

			this.router.wjkF(hints.e());
			this.router.Qjkg = zaldaNia.Layout.Router.Scope.RouteAffectedEdges;
			this.router.ApplyLayout(graph);

			if (hints.g())
			{
				graph.Ijbk(Ulh1.Wlhm);
				if (sourceConstraints != null)
				{
					graph.ujeh(Ulh1.Wlhm, sourceConstraints);
				}
				graph.Ijbk(Ulh1.Rlhp);
				if (targetConstraints != null)
				{
					graph.ujeh(Ulh1.Rlhp, targetConstraints);
				}
				graph.Ijbk(bALm.pALU);
				if (edgeDataProvider != null)
				{
					graph.ujeh(bALm.pALU, edgeDataProvider);
				}
			}
		}

		private static double GetVerticalGap(zaldaNia.Algorithms.Edge edge, LqyC graph)
		{
			vAxE source = graph.QjaU(edge.Source);
			vAxE target = graph.QjaU(edge.Target);
			if (source.Y + source.Height < target.Y)
			{
				return target.Y - (source.Y + source.Height);
			}

			if (target.Y + target.Height < source.Y)
			{
				return source.Y - (target.Y + target.Height);
			}
			return 0.0;
		}
	}
}
