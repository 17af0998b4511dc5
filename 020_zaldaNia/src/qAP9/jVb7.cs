using System;
using System.Collections.Generic;

namespace qAP9
{
	/// <summary>
	/// Detects dendrites, i.e. bundles of parallel edges, and embeds them along a common skeleton.
	/// </summary>
	internal class jVb7 : QVjJ
	{
		private XqXT dendriteByEdge;
		private Lqf3 dendrites;
		private bool hasDendrites;
		private bool preferMarkedStartEdge;
		private XqXT hookData;
		private mV0i knowledge;
		private XV3n skeleton;
		private BV6y postProcessor;
		private Bqwq hooksByDendrite;
		private Bqwq bendPositions;

		public jVb7()
		{
			bendPositions = new Bqwq();
		}

		public virtual IDictionary<object, object> a()
		{
			return bendPositions;
		}

		public virtual bool b()
		{
			return preferMarkedStartEdge;
		}

		public virtual void a(bool value)
		{
			preferMarkedStartEdge = value;
		}

		public virtual XqXT c()
		{
			return hookData;
		}

		public virtual void a(XqXT value)
		{
			hookData = value;
		}

		/// <summary>
		/// Checks whether one of the given maps holds a value for the specified edge.
		/// </summary>
		/// <param name="edge">The edge to test for.</param>
		/// <param name="sourceMarks">The first map or null.</param>
		/// <param name="targetMarks">The second map or null.</param>
		/// <returns>
		/// <c>true</c> iff one of the maps holds a value for the edge, <c>false</c> otherwise.
		/// </returns>
		private static bool IsMarked(zaldaNia.Algorithms.Edge edge, IDataProvider sourceMarks, IDataProvider targetMarks)
		{
			if (sourceMarks != null && sourceMarks.Get(edge) != null)
			{
				return true;
			}
			return targetMarks != null && targetMarks.Get(edge) != null;
		}

		/// <summary>
		/// Checks if the end nodes of the specified edge belong to different groups.
		/// </summary>
		/// <param name="edge">The edge to test for.</param>
		/// <param name="groups">The group node map or null.</param>
		/// <returns>
		/// <c>true</c> iff the end nodes belong to different groups, <c>false</c> otherwise.
		/// </returns>
		private static bool ConnectsDifferentGroups(zaldaNia.Algorithms.Edge edge, IDataProvider groups)
		{
			return groups != null && groups.Get(edge.Source) != groups.Get(edge.Target);
		}

		/// <summary>
		/// Calculates dendrite information.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		public virtual void a(LqyC graph)
		{
			this.a(graph, (ISet<object>)null);
		}

		/// <summary>
		/// Calculates dendrite information.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="candidates">The edges that may be part of a dendrite or null for all edges.</param>
		public virtual void a(LqyC graph, ISet<object> candidates)
		{
			if (dendriteByEdge != null)
			{
				fqJR skeletonCursor = d().thhs();
				while (skeletonCursor.vj5N())
				{
					graph.xjbP(skeletonCursor.SjnK);
					skeletonCursor.fj57();
				}
				return;
			}
			dendriteByEdge = uhOT.ahOd();
			dendrites = new Lqf3();
			NqCc edgesByOpposite = graph.IjbT();
			IDataProvider sourceMarks = graph.ijb7(Ulh1.ylh9);
			IDataProvider targetMarks = graph.ijb7(Ulh1.qlhU);
			IDataProvider groups = graph.ijb7(LlQv.ilQE);
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				Cqsf opposites = new Cqsf();
				fqJR edgeCursor = node.QApv();
				while (edgeCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					if ((candidates == null || candidates.Contains(edge)) && !edge.gAy7()
						&& !IsMarked(edge, sourceMarks, targetMarks) && !ConnectsDifferentGroups(edge, groups))
					{
						rAp6 opposite = edge.jAye(node);
						if ((Phhn)edgesByOpposite.Get(opposite) != null)
						{
							((Phhn)edgesByOpposite.Get(opposite)).Add(edge);
						}
						else
						{
							edgesByOpposite.Set(opposite, new Phhn(edge));
							opposites.Add(opposite);
						}
					}
					edgeCursor.fj57();
				}
				gqJh oppositeCursor = opposites.iqsw();
				while (oppositeCursor.vj5N())
				{
					rAp6 opposite = oppositeCursor.qjnJ;
					Phhn bundle = (Phhn)edgesByOpposite.Get(opposite);
					if (bundle != null && bundle.Count > 1)
					{
						hasDendrites = true;
						zaldaNia.Algorithms.Edge master = FindStartEdge(graph, bundle);
						vVbm dendrite = new vVbm(master.Source, master.Target, master, bundle);
						dendrites.Add(dendrite);
						dendriteByEdge.Set(master, dendrite);
						HideSkeleton(graph, dendrite);
					}
					edgesByOpposite.Set(opposite, null);
					oppositeCursor.fj57();
				}
				nodeCursor.fj57();
			}
			graph.Djb6(edgesByOpposite);
		}

		/// <summary>
		/// Routes the edges of each dendrite in parallel lanes next to its master edge.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		public virtual void b(LqyC graph)
		{
			if (!hasDendrites)
			{
				return;
			}
			IIterator dendriteCursor = dendrites.ri();
			while (dendriteCursor.HasNext())
			{
				vVbm dendrite = (vVbm)dendriteCursor.Next();
				if (!dendrite.d())
				{
					int levels = dendrite.i();
					zaldaNia.Algorithms.Edge master = dendrite.h().Vhha();
					Phhn hooks = dendrite.g();
					hooks.bqOR(master);
					int bendCount = graph.Pj2h(master).Jjep();
					if (bendCount == 0)
					{
						fhpl source = graph.ajbS(master);
						fhpl target = graph.wjaN(master);
						if (source.Y == target.Y)
						{
							double start = source.Y + Math.Max(dendrite.j(), dendrite.l());
							double step = (source.Y + Math.Min(dendrite.k(), dendrite.m()) - start) / levels;
							double y = start;
							fqJR hookCursor = hooks.thhs();
							while (hookCursor.vj5N())
							{
								zaldaNia.Algorithms.Edge hook = hookCursor.SjnK;
								if (!graph.SjbO(hook))
								{
									graph.Ajbj(hook);
								}
								VlAI.KlVH(graph, hook, false);
								if (hook.Source == master.Source)
								{
									graph.Ija7(hook, new fhpl(source.X, y));
									graph.djak(hook, new fhpl(target.X, y));
								}
								else
								{
									graph.Ija7(hook, new fhpl(target.X, y));
									graph.djak(hook, new fhpl(source.X, y));
								}
								y += step;
								hookCursor.fj57();
							}
						}
						else
						{
							double start = source.X + Math.Max(dendrite.j(), dendrite.l());
							double step = (source.X + Math.Min(dendrite.k(), dendrite.m()) - start) / levels;
							double x = start;
							fqJR hookCursor = hooks.thhs();
							while (hookCursor.vj5N())
							{
								zaldaNia.Algorithms.Edge hook = hookCursor.SjnK;
								if (!graph.SjbO(hook))
								{
									graph.Ajbj(hook);
								}
								VlAI.KlVH(graph, hook, false);
								if (hook.Source == master.Source)
								{
									graph.Ija7(hook, new fhpl(x, source.Y));
									graph.djak(hook, new fhpl(x, target.Y));
								}
								else
								{
									graph.Ija7(hook, new fhpl(x, target.Y));
									graph.djak(hook, new fhpl(x, source.Y));
								}
								x += step;
								hookCursor.fj57();
							}
						}
					}
					else if (bendCount == 1)
					{
						mhpm path = graph.hja6(master);
						AA4F firstSegment = path.chp0(0);
						AA4F secondSegment = path.chp0(1);
						AA4F verticalSegment = firstSegment.njx9() ? firstSegment : secondSegment;
						AA4F horizontalSegment = firstSegment.KjxF() ? firstSegment : secondSegment;
						bool firstVertical = firstSegment.njx9();
						fhpl yBase = firstVertical ? graph.JjK9(master.Target) : graph.JjK9(master.Source);
						double yStart = yBase.Y + (firstVertical ? dendrite.l() : dendrite.j());
						double yStep = (yBase.Y + (firstVertical ? dendrite.m() : dendrite.k()) - yStart) / levels;
						fhpl xBase = firstVertical ? graph.JjK9(master.Source) : graph.JjK9(master.Target);
						double xStart = xBase.X + (firstVertical ? dendrite.j() : dendrite.l());
						double xStep = (xBase.X + (firstVertical ? dendrite.k() : dendrite.m()) - xStart) / levels;
						rAp6 startNode = firstVertical ? master.Source : master.Target;
						double startY = firstVertical ? graph.ajbS(master).Y : graph.wjaN(master).Y;
						double endX = firstVertical ? graph.wjaN(master).X : graph.ajbS(master).X;
						bool reverseX = verticalSegment.Wjxg() > 0.0;
						bool ascendingY = horizontalSegment.zjxd() > 0.0;
						int count = hooks.Count;
						int index = 0;
						fqJR hookCursor = hooks.thhs();
						while (hookCursor.vj5N())
						{
							zaldaNia.Algorithms.Edge hook = hookCursor.SjnK;
							if (!graph.SjbO(hook))
							{
								graph.Ajbj(hook);
							}
							qqOh points = new qqOh();
							double x = xStart + (reverseX ? (count - index - 1) * xStep : index * xStep);
							double y = yStart + (ascendingY ? index * yStep : (count - index - 1) * yStep);
							points.Add(new fhpl(x, startY));
							points.Add(new fhpl(x, y));
							points.Add(new fhpl(endX, y));
							if (hook.Source != startNode)
							{
								points.LqOx();
							}
							graph.HjaB(hook, points);
							index++;
							hookCursor.fj57();
						}
					}
					hooks.Ohh8();
				}
			}
		}

		/// <summary>
		/// Returns the hook-level associated with the specified edge.
		/// </summary>
		/// <param name="edge">The edge to return the hook-level of.</param>
		/// <returns>The hook-level of the specified edge.</returns>
		public virtual int a(zaldaNia.Algorithms.Edge edge)
		{
			vVbm dendrite = this.b(edge);
			if (dendrite != null)
			{
				return dendrite.i();
			}
			return 0;
		}

		/// <summary>
		/// Returns the dendrite object for the given edge.
		/// </summary>
		/// <param name="edge">The edge to find a dendrite object for.</param>
		/// <returns>
		/// The dendrite object for the given edge if one existed or <c>null</c> otherwise.
		/// </returns>
		public virtual vVbm b(zaldaNia.Algorithms.Edge edge)
		{
			if (hasDendrites && dendriteByEdge != null)
			{
				return (vVbm)dendriteByEdge.Get(edge);
			}
			return null;
		}

		/// <summary>
		/// Returns the skeleton edges of all dendrites.
		/// </summary>
		/// <returns>The skeleton edges of all dendrites.</returns>
		public virtual Phhn d()
		{
			Phhn result = new Phhn();
			if (hasDendrites)
			{
				IIterator cursor = dendrites.ri();
				while (cursor.HasNext())
				{
					vVbm dendrite = (vVbm)cursor.Next();
					result.WqOY(dendrite.g());
				}
			}
			return result;
		}

		/// <summary>
		/// Restores the skeleton edges of all dendrites stored by this instance.
		/// </summary>
		/// <param name="graph">The given graph.</param>
		public virtual void c(LqyC graph)
		{
			if (hasDendrites)
			{
				fqJR cursor = d().thhs();
				while (cursor.vj5N())
				{
					graph.Ajbj(cursor.SjnK);
					cursor.fj57();
				}
			}
		}

		/// <summary>
		/// Orders the bundle and determines the master edge of the dendrite.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="bundle">The edges of the dendrite.</param>
		/// <returns>The calculated start edge.</returns>
		private zaldaNia.Algorithms.Edge FindStartEdge(LqyC graph, Phhn bundle)
		{
			IDataProvider bendMap = graph.ijb7(DlAc.flAd);
			Phhn bent = new Phhn();
			Phhn straight = new Phhn();
			if (bendMap != null)
			{
				fqJR cursor = bundle.thhs();
				while (cursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					YlAN[] bends = (YlAN[])bendMap.Get(edge);
					int bendCount = bends != null ? bends.Length : 0;
					if (bendCount > 0)
					{
						bent.Add(edge);
					}
					else
					{
						straight.Add(edge);
					}
					cursor.fj57();
				}
			}
			if (bent.Count > 0 && straight.Count > 0)
			{
				bundle.Clear();
				fqJR straightCursor = straight.thhs();
				while (straightCursor.vj5N())
				{
					bundle.Add(straightCursor.SjnK);
					straightCursor.fj57();
				}
				bool front = true;
				fqJR bentCursor = bent.thhs();
				while (bentCursor.vj5N())
				{
					if (front)
					{
						bundle.bqOR(bentCursor.SjnK);
					}
					else
					{
						bundle.XqOG(bentCursor.SjnK);
					}
					bentCursor.fj57();
					front = !front;
				}
			}
			if (preferMarkedStartEdge)
			{
				IDataProvider marks = graph.ijb7(TVRI.NVGu);
				if (marks != null)
				{
					HhGx found = null;
					for (HhGx cell = bundle.kqOD; cell != null; cell = cell.ShGg())
					{
						zaldaNia.Algorithms.Edge edge = (zaldaNia.Algorithms.Edge)cell.AhGX;
						if (marks.GetBool(edge))
						{
							found = cell;
							if (bendMap != null)
							{
								YlAN[] bends = (YlAN[])bendMap.Get(edge);
								if (bends != null && bends.Length != 0)
								{
									break;
								}
							}
						}
					}
					if (found != null)
					{
						zaldaNia.Algorithms.Edge result = (zaldaNia.Algorithms.Edge)found.AhGX;
						bundle.WqOM(found);
						return result;
					}
				}
			}
			if (bent.Count <= 1)
			{
				return bundle.Ohh8();
			}
			return (zaldaNia.Algorithms.Edge)bundle.NqOT();
		}

		/// <summary>
		/// Hides the skeleton edges of the dendrite.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="dendrite">The dendrite.</param>
		private static void HideSkeleton(LqyC graph, vVbm dendrite)
		{
			fqJR cursor = dendrite.g().thhs();
			while (cursor.vj5N())
			{
				graph.xjbP(cursor.SjnK);
				cursor.fj57();
			}
		}

		/// <summary>
		/// Calculates the total bend count for the specified hook list.
		/// </summary>
		/// <param name="hooks">The list of hooks.</param>
		/// <param name="extractor">Provides extractor knowledge.</param>
		/// <returns>The total number of bends.</returns>
		private int CountBends(Phhn hooks, mV0i extractor)
		{
			VVeD lastDirection = null;
			int bends = 0;
			fqJR cursor = hooks.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				string name = extractor.BjeZ(edge);
				VVeD firstDirection = VVeD.a(name[0]);
				if (lastDirection != null && !lastDirection.b(firstDirection))
				{
					bends++;
				}
				bends += name.Length - 1;
				lastDirection = VVeD.a(name[name.Length - 1]);
				cursor.fj57();
			}
			return bends;
		}

		/// <summary>
		/// Assigns hooks to all dendrites that need them.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="extractor">Provides extractor knowledge.</param>
		/// <param name="skeletonStructure">The skeletal structure of a graph.</param>
		/// <param name="processor">The post processor or null.</param>
		/// <param name="force">
		/// <c>true</c> iff hooks are assigned regardless of the bend count, <c>false</c> otherwise.
		/// </param>
		public virtual void a(LqyC graph, mV0i extractor, XV3n skeletonStructure, BV6y processor, bool force)
		{
			if (!hasDendrites)
			{
				return;
			}
			knowledge = extractor;
			skeleton = skeletonStructure;
			if (processor != null && processor.pVv1 != null && processor.pVv1.Count > 0)
			{
				postProcessor = processor;
			}
			IIterator cursor = dendrites.ri();
			while (cursor.HasNext())
			{
				vVbm dendrite = (vVbm)cursor.Next();
				Phhn hooks = CollectHookEdges(dendrite);
				int bends = CountBends(hooks, extractor);
				dendrite.a(bends);
				bool assign;
				if (bends > 1 | force)
				{
					assign = true;
				}
				else
				{
					assign = CanMerge(hooks, dendrite.g());
				}
				if (assign)
				{
					dendrite.a(true);
					if (!ContainsNestingNode(hooks, extractor))
					{
						AssignHooks(graph, hooks, dendrite);
					}
					else
					{
						AssignNestedHooks(hooks, dendrite);
					}
				}
			}
			extractor.n();
		}

		/// <summary>
		/// Determines if one of the hook edges ends at a nesting node.
		/// </summary>
		/// <param name="hooks">The hook list.</param>
		/// <param name="extractor">Provides extractor knowledge.</param>
		/// <returns>
		/// <c>true</c> iff a hook edge ends at a nesting node, <c>false</c> otherwise.
		/// </returns>
		private static bool ContainsNestingNode(Phhn hooks, mV0i extractor)
		{
			fqJR cursor = hooks.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (extractor.e(edge.Target))
				{
					return true;
				}
				cursor.fj57();
			}
			return false;
		}

		/// <summary>
		/// Returns the master-edge for the given node.
		/// </summary>
		/// <param name="hooks">The hook list.</param>
		/// <param name="source">The source node.</param>
		/// <returns>The master-edge of the given node.</returns>
		private static zaldaNia.Algorithms.Edge FindMasterEdge(Phhn hooks, rAp6 source)
		{
			fqJR cursor = hooks.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (edge.Graph != null && edge.Source == source)
				{
					return edge;
				}
				cursor.fj57();
			}
			throw new InvalidOperationException("No master edge found.");
		}

		/// <summary>
		/// Collects the chain of hook edges that leads from the master edge to the end of the dendrite.
		/// </summary>
		/// <param name="dendrite">The dendrite.</param>
		/// <returns>The chain of hook edges.</returns>
		private Phhn CollectHookEdges(vVbm dendrite)
		{
			zaldaNia.Algorithms.Edge master = FindMasterEdge(dendrite.h(), dendrite.e());
			Phhn hooks = new Phhn();
			oqwb visited = new oqwb();
			hooks.Add(master);
			visited.Add(master);
			rAp6 node = master.Target;
			while (node != dendrite.f())
			{
				fqJR cursor = node.BApE(null);
				while (cursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = cursor.SjnK;
					if (this.b(edge) == dendrite && !visited.Contains(edge))
					{
						node = edge.Target;
						hooks.Add(edge);
						visited.Add(edge);
						break;
					}
					cursor.fj57();
				}
			}
			return hooks;
		}

		/// <summary>
		/// Calculates the nesting nodes of the current dendrite.
		/// </summary>
		/// <param name="hooks">The current hook list.</param>
		/// <returns>The list of nesting nodes.</returns>
		private Cqsf CollectNestingNodes(Phhn hooks)
		{
			oqwb seen = new oqwb();
			Phhn nestingEdges = new Phhn();
			fqJR cursor = hooks.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge hook = cursor.SjnK;
				if (knowledge.e(hook.Target) && hook != hooks.RhhD())
				{
					zaldaNia.Algorithms.Edge dual = knowledge.c(hook);
					zaldaNia.Algorithms.Edge skeletonEdge = skeleton.p(dual);
					zaldaNia.Algorithms.Edge twin = skeleton.n(skeletonEdge);
					if (!seen.Add(skeletonEdge) || !seen.Add(twin))
					{
						zaldaNia.Algorithms.Edge nestingEdge = knowledge.f(skeletonEdge) ? twin : skeletonEdge;
						nestingEdges.Add(nestingEdge);
					}
				}
				cursor.fj57();
			}
			Cqsf nodes = new Cqsf();
			fqJR nestingCursor = nestingEdges.thhs();
			while (nestingCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge twinEdge = GetTwinEdge(nestingCursor.SjnK, knowledge);
				Phhn path = knowledge.Vjew(twinEdge, 1);
				nodes.Add(path.Vhha().Target);
				nestingCursor.fj57();
			}
			return nodes;
		}

		/// <summary>
		/// Calculates a twin-edge.
		/// </summary>
		/// <param name="edge">The skeleton edge to calculate a twin-edge for.</param>
		/// <param name="extractor">Provides extractor knowledge.</param>
		/// <returns>The calculated twin-edge.</returns>
		private static zaldaNia.Algorithms.Edge GetTwinEdge(zaldaNia.Algorithms.Edge edge, mV0i extractor)
		{
			Phhn path = extractor.rj5e(edge);
			if (path != null)
			{
				return path.Vhha();
			}
			return edge;
		}

		/// <summary>
		/// Transfers the names and counts of the nesting nodes to the corresponding skeleton edges.
		/// </summary>
		/// <param name="nestingNodes">The nesting nodes.</param>
		private void ApplyNestingLabels(Cqsf nestingNodes)
		{
			XV3n structure = (XV3n)knowledge.b();
			gqJh cursor = nestingNodes.iqsw();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				zaldaNia.Algorithms.Edge incoming = node.GApt;
				string incomingName = knowledge.BjeZ(incoming);
				int incomingCount = knowledge.Vjew(knowledge.c(incoming));
				zaldaNia.Algorithms.Edge outgoing = node.LApa;
				string outgoingName = knowledge.BjeZ(outgoing);
				int outgoingCount = knowledge.Vjew(knowledge.c(outgoing));
				zaldaNia.Algorithms.Edge edge = structure.j(node);
				zaldaNia.Algorithms.Edge dual = knowledge.c(edge);
				if (edge.Target != incoming.Target)
				{
					knowledge.a(edge, outgoingName);
					knowledge.a(edge, incomingCount);
					knowledge.a(dual, incomingName);
					knowledge.a(dual, outgoingCount);
				}
				else
				{
					knowledge.a(edge, incomingName);
					knowledge.a(edge, outgoingCount);
					knowledge.a(dual, outgoingName);
					knowledge.a(dual, incomingCount);
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Calculates the skeletal structure and the order of the objects for the following
		/// sweep-line algorithm.
		/// </summary>
		/// <param name="hooks">The given dendrite hook list.</param>
		/// <param name="dendrite">The dendrite.</param>
		private void AssignNestedHooks(Phhn hooks, vVbm dendrite)
		{
			Cqsf nestingNodes = CollectNestingNodes(hooks);
			oqwb nestedTargets = new oqwb();
			Phhn pending = new Phhn();
			string[] names = new string[hooks.Count - 1];
			int[] counts = new int[hooks.Count - 1];
			int index = 0;
			fqJR hookCursor = hooks.thhs();
			while (hookCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge hook = hookCursor.SjnK;
				if (knowledge.e(hook.Target) && hook != hooks.RhhD())
				{
					zaldaNia.Algorithms.Edge dual = knowledge.c(hook);
					zaldaNia.Algorithms.Edge skeletonEdge = skeleton.p(dual);
					pending.Add(skeleton.n(skeletonEdge));
					names[index] = knowledge.BjeZ(skeletonEdge);
					counts[index] = knowledge.Vjew(knowledge.c(skeletonEdge));
					nestedTargets.Add(hook.Target);
				}
				hookCursor.fj57();
				index++;
			}
			bool reversed = false;
			sVYn router = new sVYn(skeleton);
			int level = 0;
			Phhn skeletonEdges = dendrite.g();
			int centerLevel = (skeletonEdges.Count - 1) / 2;
			Phhn previous = null;
			fqJR levelCursor = skeletonEdges.thhs();
			while (levelCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge levelEdge = levelCursor.SjnK;
				skeleton.Kj26(levelEdge);
				bool reverse = levelEdge.Source != dendrite.e();
				if (reverse != reversed)
				{
					pending.LqOx();
					reversed = reverse;
				}
				zaldaNia.Algorithms.Edge first;
				zaldaNia.Algorithms.Edge last;
				if (reverse)
				{
					first = previous == null ? hooks.RhhD() : previous.RhhD();
					zaldaNia.Algorithms.Edge tail = previous == null ? hooks.Vhha() : previous.Vhha();
					last = skeleton.n(skeleton.q(tail));
				}
				else
				{
					zaldaNia.Algorithms.Edge head = previous == null ? hooks.Vhha() : previous.Vhha();
					first = skeleton.n(skeleton.q(head));
					last = previous == null ? hooks.RhhD() : previous.RhhD();
				}
				Phhn route = router.a(pending, first, last, levelEdge);
				oqwb routed = new oqwb();
				fqJR routeCursor = route.thhs();
				while (routeCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge routeEdge = routeCursor.SjnK;
					routed.Add(routeEdge);
					routed.Add(knowledge.c(routeEdge));
					routeCursor.fj57();
				}
				pending = new Phhn();
				index = reverse ? names.Length - 1 : 0;
				fqJR originalCursor = hooks.thhs();
				if (reverse)
				{
					originalCursor.wj5d();
				}
				fqJR edgeCursor = route.thhs();
				while (edgeCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					zaldaNia.Algorithms.Edge original = reverse ? knowledge.c(originalCursor.SjnK) : originalCursor.SjnK;
					string name = knowledge.BjeZ(original);
					zaldaNia.Algorithms.Edge current = original;
					while (knowledge.sj2T(current.Target))
					{
						if (reverse)
						{
							originalCursor.pj5k();
							index--;
						}
						else
						{
							originalCursor.fj57();
							index++;
						}
						current = reverse ? knowledge.c(originalCursor.SjnK) : originalCursor.SjnK;
						name += knowledge.BjeZ(current);
					}
					rAp6 nestingNode = knowledge.e(edge.Target) ? edge.Target : null;
					if (nestingNode != null)
					{
						nestedTargets.Add(nestingNode);
					}
					bool isFirst = edge == route.Vhha();
					bool isLast = edge == route.RhhD();
					if (name.Length == 1 && isFirst | isLast)
					{
						bool towardsSource = reverse ? isLast : isFirst;
						AssignLevelHookName(edge, original, level, skeletonEdges.Count, centerLevel, towardsSource);
						if (level == centerLevel)
						{
							dendrite.d(levelEdge);
						}
						if (towardsSource)
						{
							dendrite.cjdR();
						}
						else
						{
							dendrite.p();
						}
					}
					else
					{
						knowledge.a(edge, name);
					}
					knowledge.i(edge);
					if (isFirst && !reverse || isLast & reverse)
					{
						zaldaNia.Algorithms.Edge target = reverse ? knowledge.c(edge) : edge;
						if (levelEdge == skeletonEdges.RhhD())
						{
							zaldaNia.Algorithms.Edge source = reverse ? knowledge.c(current) : original;
							knowledge.a(target, knowledge.Vjew(source));
							knowledge.a(source, 0);
						}
						else
						{
							knowledge.a(target, 0);
						}
					}
					else if (isLast && !reverse || isFirst & reverse)
					{
						if (reverse)
						{
							knowledge.a(edge, 0);
						}
						else
						{
							knowledge.a(knowledge.c(edge), 0);
						}
					}
					if (nestingNode != null)
					{
						string nestedName = names[index];
						fqJR outCursor = nestingNode.BApE(null);
						while (outCursor.vj5N())
						{
							zaldaNia.Algorithms.Edge outEdge = outCursor.SjnK;
							if (!routed.Contains(outEdge))
							{
								if (nestedTargets.Contains(outEdge.Target))
								{
									knowledge.a(outEdge, VVeD.a(nestedName[0]).c().ToString());
									knowledge.a(knowledge.c(outEdge), 1);
								}
								else
								{
									pending.Add(outEdge);
									knowledge.a(outEdge, nestedName);
									knowledge.a(knowledge.c(outEdge), counts[index]);
								}
								knowledge.i(outEdge);
							}
							knowledge.a(outEdge, 1);
							outCursor.fj57();
						}
					}
					if (reverse)
					{
						originalCursor.pj5k();
						index--;
					}
					else
					{
						originalCursor.fj57();
						index++;
					}
					edgeCursor.fj57();
				}
				skeleton.n();
				if (level < skeletonEdges.Count - 1)
				{
					if (reverse)
					{
						previous = new Phhn();
						for (HhGx cell = route.TqOI; cell != null; cell = cell.dhG5())
						{
							zaldaNia.Algorithms.Edge twin = skeleton.n((zaldaNia.Algorithms.Edge)cell.AhGX);
							previous.Add(twin);
						}
					}
					else
					{
						previous = route;
					}
				}
				levelCursor.fj57();
				level++;
			}
			ApplyNestingLabels(nestingNodes);
		}

		/// <summary>
		/// Assigns hook-names to the affected edges of a level.
		/// </summary>
		/// <param name="edge">The affected edge.</param>
		/// <param name="skeletonEdge">The affected dual-edge.</param>
		/// <param name="level">The current level.</param>
		/// <param name="levelCount">The total level-count.</param>
		/// <param name="centerLevel">The level for center-master.</param>
		/// <param name="towardsSource">
		/// Set to <c>true</c> if the skeleton edge points to the master edge's source.
		/// </param>
		private void AssignLevelHookName(zaldaNia.Algorithms.Edge edge, zaldaNia.Algorithms.Edge skeletonEdge, int level, int levelCount, int centerLevel, bool towardsSource)
		{
			VVeD direction = knowledge.Kj26(skeletonEdge);
			string[] names = CreateHookNames(direction, towardsSource);
			if (level == centerLevel)
			{
				knowledge.a(edge, direction);
			}
			else if (level < centerLevel)
			{
				knowledge.a(edge, names[0]);
			}
			else
			{
				knowledge.a(edge, names[1]);
			}
			if (level == levelCount - 1)
			{
				knowledge.a(skeletonEdge, names[0]);
				knowledge.i(skeletonEdge);
			}
		}

		/// <summary>
		/// Assigns the newly calculated hooks and hook-nodes.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="hookEdges">The affected hook list.</param>
		/// <param name="dendrite">The affected dendrite.</param>
		private void AssignHooks(LqyC graph, Phhn hookEdges, vVbm dendrite)
		{
			ISet<object> known = new oqwb();
			fqJR knownCursor = hookEdges.thhs();
			while (knownCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge hook = knownCursor.SjnK;
				zaldaNia.Algorithms.Edge dual = knowledge.c(hook);
				known.Add(hook);
				known.Add(dual);
				knownCursor.fj57();
			}
			zaldaNia.Algorithms.Edge anchor = knowledge.d().b().SjnK;
			if (known.Contains(anchor))
			{
				fqJR anchorCursor = knowledge.d().b();
				while (anchorCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge candidate = anchorCursor.SjnK;
					if (!known.Contains(candidate))
					{
						anchor = candidate;
						break;
					}
					anchorCursor.fj57();
				}
			}
			Phhn skeletonEdges = dendrite.g();
			string name = string.Empty;
			fqJR nameCursor = hookEdges.thhs();
			while (nameCursor.vj5N())
			{
				name += knowledge.BjeZ(nameCursor.SjnK);
				nameCursor.fj57();
			}
			string[] levelNames = null;
			zaldaNia.Algorithms.Edge first = hookEdges.Vhha();
			zaldaNia.Algorithms.Edge last = hookEdges.RhhD();
			int center = -1;
			if (name.Length == 1)
			{
				VVeD direction = knowledge.Kj26(first);
				string[] fullNames = CreateFullHookNames(direction);
				string lowerName = fullNames[0];
				string upperName = fullNames[1];
				center = skeletonEdges.Count / 2;
				levelNames = new string[skeletonEdges.Count];
				for (int level = 0; level < levelNames.Length; level++)
				{
					if (level > center)
					{
						levelNames[level] = lowerName;
					}
					else if (level == center)
					{
						levelNames[level] = direction.ToString();
					}
					else
					{
						levelNames[level] = upperName;
					}
				}
				dendrite.n();
				knowledge.a(first, lowerName);
				knowledge.i(first);
			}
			else if (name.Length == 2)
			{
				bool multiple = hookEdges.Count > 1;
				if (multiple)
				{
					knowledge.a(first, name);
					knowledge.i(first);
					knowledge.a(last, name);
					knowledge.i(last);
					knowledge.c(last.Source);
				}
				name += name;
				if (!multiple)
				{
					knowledge.a(first, name);
					knowledge.i(first);
				}
			}
			int index = 0;
			zaldaNia.Algorithms.Edge firstHook = null;
			zaldaNia.Algorithms.Edge lastDual = knowledge.c(last);
			fqJR skeletonCursor = skeletonEdges.thhs();
			while (skeletonCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge skeletonEdge = skeletonCursor.SjnK;
				graph.Ajbj(skeletonEdge);
				skeleton.Kj26(skeletonEdge);
				skeleton.GjMK(skeletonEdge);
				bool sameSource = skeletonEdge.Source == first.Source;
				zaldaNia.Algorithms.Edge startHook = sameSource ? skeletonEdge : skeleton.n(skeletonEdge);
				if (firstHook == null)
				{
					firstHook = startHook;
				}
				zaldaNia.Algorithms.Edge endHook = sameSource ? skeleton.n(skeletonEdge) : skeletonEdge;
				CVEw.a(first.Source, startHook, first, false);
				CVEw.a(last.Target, endHook, lastDual, true);
				if (levelNames == null)
				{
					knowledge.a(startHook, name);
				}
				else
				{
					if (index == center)
					{
						dendrite.d(skeletonEdge);
					}
					knowledge.a(startHook, levelNames[index++]);
				}
				knowledge.i(startHook);
				skeletonCursor.fj57();
			}
			int count = knowledge.Vjew(first);
			knowledge.a(first, 0);
			knowledge.a(firstHook, count);
			skeleton.cjdR();
			skeleton.d(skeleton.cjdR(anchor));
		}

		/// <summary>
		/// Creates the hook names for both sides of a dendrite.
		/// </summary>
		/// <param name="direction">The direction of the master edge.</param>
		/// <returns>The hook names.</returns>
		private static string[] CreateFullHookNames(VVeD direction)
		{
			string[] names = new string[2];
			string key = direction.ToString();
			names[0] = key + direction.a().ToString() + key + direction.a().c().ToString() + key;
			names[1] = key + direction.b().ToString() + key + direction.b().c().ToString() + key;
			return names;
		}

		/// <summary>
		/// Creates the hook names of a level.
		/// </summary>
		/// <param name="direction">The direction of the skeleton edge.</param>
		/// <param name="towardsSource">
		/// <c>true</c> if the skeleton edge points to the master edge's source.
		/// </param>
		/// <returns>The hook names.</returns>
		private string[] CreateHookNames(VVeD direction, bool towardsSource)
		{
			string[] names = new string[2];
			string key = direction.ToString();
			if (towardsSource)
			{
				names[0] = key + direction.a().ToString() + key;
				names[1] = key + direction.b().ToString() + key;
			}
			else
			{
				names[0] = key + direction.a().c().ToString() + key;
				names[1] = key + direction.b().c().ToString() + key;
			}
			return names;
		}

		/// <summary>
		/// Collects the hook objects of all dendrites and sorts them by dendrite.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		public virtual void d(LqyC graph)
		{
			if (!hasDendrites)
			{
				return;
			}
			qqOh items = new qqOh();
			IIterator cursor = dendrites.ri();
			while (cursor.HasNext())
			{
				vVbm dendrite = (vVbm)cursor.Next();
				if (dendrite.rj5e())
				{
					CollectBentHooks(graph, items, dendrite);
				}
				else if (dendrite.NjeW() || dendrite.DjeX())
				{
					if (!CollectBentHooks(graph, items, dendrite))
					{
						if (dendrite.NjeW())
						{
							CollectStraightHooks(graph, items, dendrite, true);
						}
						if (dendrite.DjeX())
						{
							CollectStraightHooks(graph, items, dendrite, false);
						}
					}
				}
			}
			AddPostProcessorBends(graph, items);
			gqJh nodeCursor = graph.Vjbm();
			while (nodeCursor.vj5N())
			{
				rAp6 node = nodeCursor.qjnJ;
				if (skeleton.BjeZ(node))
				{
					items.Add(new SweepHook(graph.QjaU(node)));
				}
				nodeCursor.fj57();
			}
			lAu0.MAu6(items, new SweepHookComparer());
			hooksByDendrite = new Bqwq();
			IIterator itemCursor = items.b();
			while (itemCursor.HasNext())
			{
				SweepHook hook = (SweepHook)itemCursor.Next();
				if (IsRoutedHook(hook))
				{
					if (!hooksByDendrite.ContainsKey(hook.Dendrite))
					{
						hooksByDendrite[hook.Dendrite] = new Lqf3();
					}
					((Lqf3)hooksByDendrite[hook.Dendrite]).Add(hook);
				}
			}
		}

		private bool IsRoutedHook(SweepHook hook)
		{
			if (hook.Type == 3 || hook.Type == 1)
			{
				return true;
			}
			return hook.Type == 2;
		}

		/// <summary>
		/// Adds the bends known to the post processor as obstacles.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="items">The sweep-line objects.</param>
		private void AddPostProcessorBends(LqyC graph, qqOh items)
		{
			if (postProcessor != null && !mqf8.b<object>((ICollection<object>)postProcessor.pVv1))
			{
				fqJR edgeCursor = graph.Cjbp();
				while (edgeCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
					IList<object> bends = postProcessor.c(edge);
					if (bends != null)
					{
						IIterator bendCursor = mqf8.c<object>(bends);
						while (bendCursor.HasNext())
						{
							YlAN bend = (YlAN)bendCursor.Next();
							items.Add(new SweepHook(bend.zj8T.Oje4));
						}
					}
					edgeCursor.fj57();
				}
			}
		}

		/// <summary>
		/// Reroutes the hooks of all dendrites.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="defaultWeight">The edge weight used if no other is given.</param>
		public virtual void a(LqyC graph, Tlcn defaultWeight)
		{
			if (!hasDendrites || hooksByDendrite == null || hooksByDendrite.r1())
			{
				return;
			}
			IDataProvider weights = graph.ijb7(YldG.VldY);
			IIterator cursor = dendrites.ri();
			while (cursor.HasNext())
			{
				vVbm dendrite = (vVbm)cursor.Next();
				IList<object> hooks = (IList<object>)hooksByDendrite[dendrite];
				if (hooks != null)
				{
					XqXT forwardHooks = null;
					XqXT backwardHooks = null;
					IIterator hookCursor = mqf8.c<object>(hooks);
					while (hookCursor.HasNext())
					{
						SweepHook hook = (SweepHook)hookCursor.Next();
						if (hook.Type == 1 || hook.Forward)
						{
							if (forwardHooks == null)
							{
								forwardHooks = graph.Cjb0();
							}
							forwardHooks.Set(hook.HookEdge, hook);
						}
						else
						{
							if (backwardHooks == null)
							{
								backwardHooks = graph.Cjb0();
							}
							backwardHooks.Set(hook.HookEdge, hook);
						}
					}
					if (forwardHooks != null)
					{
						ProcessHooks(graph, defaultWeight, weights, dendrite, forwardHooks);
					}
					if (backwardHooks != null)
					{
						if (forwardHooks != null && dendrite.DjeX() && dendrite.NjeW())
						{
							AlignHooks(graph, dendrite, forwardHooks, backwardHooks);
						}
						ProcessHooks(graph, defaultWeight, weights, dendrite, backwardHooks);
						graph.Fjbv(backwardHooks);
					}
					if (forwardHooks != null)
					{
						graph.Fjbv(forwardHooks);
					}
				}
			}
		}

		/// <summary>
		/// Processes the hooks of a dendrite starting next to its straight edge.
		/// </summary>
		private void ProcessHooks(LqyC graph, Tlcn defaultWeight, IDataProvider weights, vVbm dendrite, XqXT hooks)
		{
			zaldaNia.Algorithms.Edge master = dendrite.h().Vhha();
			int count = dendrite.i() + 1;
			zaldaNia.Algorithms.Edge[] levels = new zaldaNia.Algorithms.Edge[count];
			Phhn skeletonEdges = dendrite.g();
			if (!dendrite.rj5e())
			{
				int index = 0;
				for (HhGx cell = skeletonEdges.TqOI; cell != null; cell = cell.dhG5())
				{
					levels[index] = (zaldaNia.Algorithms.Edge)cell.AhGX;
					index++;
				}
			}
			else
			{
				int index = 0;
				for (HhGx cell = skeletonEdges.kqOD; cell != null; cell = cell.ShGg())
				{
					levels[index] = (zaldaNia.Algorithms.Edge)cell.AhGX;
					index++;
				}
			}
			levels[count - 1] = master;
			int straightIndex = -1;
			for (int i = 0; i < levels.Length; i++)
			{
				if (levels[i] == dendrite.u())
				{
					straightIndex = i;
				}
			}
			if (straightIndex == -1)
			{
				throw new InvalidOperationException("No straight-shaped edge found!");
			}
			bool proceed = true;
			for (int i = straightIndex - 1; proceed && i >= 0; i--)
			{
				SweepHook hook = (SweepHook)hooks.Get(levels[i]);
				if (hook != null)
				{
					proceed = ProcessHook(graph, defaultWeight, weights, hook);
				}
			}
			proceed = true;
			for (int i = straightIndex + 1; proceed && i < count; i++)
			{
				SweepHook hook = (SweepHook)hooks.Get(levels[i]);
				if (hook != null)
				{
					proceed = ProcessHook(graph, defaultWeight, weights, hook);
				}
			}
		}

		/// <summary>
		/// Determines if the specified hook can be moved to an alternative route.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="defaultWeight">The edge weight used if no other is given.</param>
		/// <param name="weights">The edge weight map or null.</param>
		/// <param name="hook">The hook to move.</param>
		/// <returns>
		/// <c>true</c> iff it is moved, <c>false</c> otherwise.
		/// </returns>
		private bool ProcessHook(LqyC graph, Tlcn defaultWeight, IDataProvider weights, SweepHook hook)
		{
			if (hook.Blocked)
			{
				return false;
			}
			if (hook.Predecessor != null && !hook.Predecessor.Rerouted)
			{
				return false;
			}
			if (hook.Type == 1 || hook.Type == 3)
			{
				bool rerouted = TryReroute(graph, hook, weights, defaultWeight);
				IList<object> bends = hook.Bends;
				if (!rerouted || bends == null || mqf8.b<object>(bends))
				{
					return rerouted;
				}
				MoveBends(hook, bends);
				return true;
			}
			if (hook.Type != 2)
			{
				throw new InvalidOperationException("Unexpected object type");
			}
			SweepHook successor = hook.Successor;
			bool result = true;
			if (successor != null)
			{
				if (!successor.Blocked)
				{
					if (successor.Predecessor.Rerouted)
					{
						hook.Corner = successor.Corner;
					}
				}
				else if (successor.Predecessor.Rerouted)
				{
					result = false;
				}
			}
			if (result)
			{
				RerouteToHook(graph, hook);
			}
			return result;
		}

		/// <summary>
		/// Aligns the backward hooks with the already rerouted forward hooks.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="dendrite">The dendrite.</param>
		/// <param name="forwardHooks">The forward hooks by edge.</param>
		/// <param name="backwardHooks">The backward hooks by edge.</param>
		private void AlignHooks(LqyC graph, vVbm dendrite, XqXT forwardHooks, XqXT backwardHooks)
		{
			zaldaNia.Algorithms.Edge master = dendrite.h().Vhha();
			Phhn edges = dendrite.g();
			edges.Add(master);
			fqJR cursor = edges.thhs();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = cursor.SjnK;
				if (graph.Pj2h(edge).Jjep() == 3 && forwardHooks.Get(edge) != null && backwardHooks.Get(edge) != null)
				{
					SweepHook forwardHook = (SweepHook)forwardHooks.Get(edge);
					SweepHook backwardHook = (SweepHook)backwardHooks.Get(edge);
					if (forwardHook.Rerouted && backwardHook.Predecessor == null)
					{
						fhpl corner = backwardHook.Corner;
						double offset = forwardHook.Positive ? forwardHook.Offset : forwardHook.Offset * -1.0;
						fhpl moved = forwardHook.Horizontal ? new fhpl(corner.X + offset, corner.Y) : new fhpl(corner.X, corner.Y + offset);
						if (backwardHook.Successor == null)
						{
							backwardHook.Corner = moved;
						}
						else
						{
							backwardHook.Successor.Corner = moved;
						}
					}
				}
				cursor.fj57();
			}
			edges.NqOT();
		}

		/// <summary>
		/// Gets the edge weight for the specified edge.
		/// </summary>
		/// <param name="edge">The edge.</param>
		/// <param name="weights">The edge weight map or null.</param>
		/// <param name="defaultWeight">The edge weight used if no other is given.</param>
		/// <returns>The edge weight for the specified edge.</returns>
		private double GetEdgeWeight(zaldaNia.Algorithms.Edge edge, IDataProvider weights, Tlcn defaultWeight)
		{
			return GetEdgeWeightProvider(edge, weights, defaultWeight).xYRt();
		}

		/// <summary>
		/// Gets the edge weight provider for the specified edge.
		/// </summary>
		/// <param name="edge">The edge.</param>
		/// <param name="weights">The edge weight map or null.</param>
		/// <param name="defaultWeight">The backup value if the map holds none.</param>
		/// <returns>The edge weight provider for the edge.</returns>
		private Tlcn GetEdgeWeightProvider(zaldaNia.Algorithms.Edge edge, IDataProvider weights, Tlcn defaultWeight)
		{
			if (weights != null)
			{
				Tlcn weight = (Tlcn)weights.Get(edge);
				if (weight != null)
				{
					return weight;
				}
			}
			return defaultWeight;
		}

		/// <summary>
		/// Determines if the two hook lists can be merged together.
		/// </summary>
		/// <param name="first">The first hook list.</param>
		/// <param name="second">The second hook list.</param>
		/// <returns>
		/// <c>true</c> iff the post processor accepts one of the hook lists, <c>false</c> otherwise.
		/// </returns>
		private bool CanMerge(Phhn first, Phhn second)
		{
			if (postProcessor != null)
			{
				if (postProcessor.b(second))
				{
					return true;
				}
				return postProcessor.b(first);
			}
			return false;
		}

		/// <summary>
		/// Creates hooks for the edges of the dendrite that run around a single bend.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="items">The sweep-line objects.</param>
		/// <param name="dendrite">The dendrite.</param>
		/// <returns><c>true</c> iff a hook was created, <c>false</c> otherwise.</returns>
		private bool CollectBentHooks(LqyC graph, qqOh items, vVbm dendrite)
		{
			bool found = false;
			Phhn edges = dendrite.g();
			edges.Add(dendrite.h().Vhha());
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				AA4F[] segments = new AA4F[4];
				VVeD[] expected = new VVeD[3];
				VVeD lastDirection = null;
				int count = 0;
				fhpl lastPoint = null;
				Lqf3 bends = null;
				bool straight = true;
				fqJR partCursor = skeleton.i(edge);
				while (partCursor.vj5N())
				{
					zaldaNia.Algorithms.Edge part = partCursor.SjnK;
					VVeD direction = knowledge.Kj26(part);
					if (lastDirection == null)
					{
						lastPoint = graph.ajbS(part);
					}
					else if (direction != lastDirection)
					{
						if (segments[3] != null)
						{
							segments = null;
							break;
						}
						fhpl point = graph.ajbS(part);
						AA4F segment = new AA4F(lastPoint, point);
						if (count == 0)
						{
							expected[0] = direction == lastDirection.a() ? direction.b() : direction.a();
							expected[1] = direction.c();
							expected[2] = lastDirection;
						}
						else if (direction != expected[count - 1])
						{
							segments = null;
							break;
						}
						segments[count++] = segment;
						lastPoint = point;
					}
					if (postProcessor != null)
					{
						IList<object> partBends = postProcessor.c(part);
						if (partBends != null)
						{
							if (count == 1 || count == 3)
							{
								straight = false;
							}
							else if (count == 2)
							{
								if (bends == null)
								{
									bends = new Lqf3();
								}
								bends.ro(partBends);
							}
						}
					}
					lastDirection = direction;
					partCursor.fj57();
				}
				if (segments != null && segments[3] != null)
				{
					SweepHook hook = new SweepHook(edge, dendrite, segments, (IList<object>)bends, 1);
					hook.Blocked = !straight;
					items.Add(hook);
					found = true;
				}
				edgeCursor.fj57();
			}
			edges.NqOT();
			return found;
		}

		/// <summary>
		/// Creates hooks for the edges of the dendrite in the given direction.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="items">The sweep-line objects.</param>
		/// <param name="dendrite">The dendrite.</param>
		/// <param name="forward">The direction in which the edges are walked.</param>
		private void CollectStraightHooks(LqyC graph, qqOh items, vVbm dendrite, bool forward)
		{
			Phhn edges = dendrite.g();
			edges.Add(dendrite.h().Vhha());
			fqJR edgeCursor = edges.thhs();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				if (edge != dendrite.u())
				{
					AA4F[] segments = new AA4F[4];
					int count = 0;
					fhpl lastPoint = null;
					bool straight = true;
					fqJR partCursor = skeleton.i(edge);
					bool forwardWalk = forward ^ (edge.Source != dendrite.e());
					if (!forwardWalk)
					{
						partCursor.wj5d();
					}
					zaldaNia.Algorithms.Edge previous = null;
					while (partCursor.vj5N())
					{
						zaldaNia.Algorithms.Edge part = forwardWalk ? partCursor.SjnK : skeleton.n(partCursor.SjnK);
						VVeD direction = knowledge.Kj26(part);
						if (previous == null)
						{
							lastPoint = graph.ajbS(part);
						}
						else if (direction != knowledge.Kj26(previous))
						{
							if (count < segments.Length)
							{
								fhpl point = graph.ajbS(part);
								segments[count] = new AA4F(lastPoint, point);
								lastPoint = point;
							}
							count++;
						}
						if (postProcessor != null && postProcessor.c(part) != null && count >= 1 && count <= 3)
						{
							straight = false;
						}
						previous = part;
						if (forwardWalk)
						{
							partCursor.fj57();
						}
						else
						{
							partCursor.pj5k();
						}
					}
					if (segments[3] == null && lastPoint != null)
					{
						segments[3] = new AA4F(lastPoint, graph.wjaN(previous));
					}
					int type = b(segments[1]) == b(segments[3]) ? 2 : 3;
					SweepHook hook = new SweepHook(edge, dendrite, segments, null, type);
					if (!forward && count == 5)
					{
						SweepHook previousHook = items.kqOp() ? null : (SweepHook)items.AqOs;
						if (previousHook != null)
						{
							if (type == 3 && previousHook.HookEdge == edge && previousHook.Forward
								&& previousHook.Type == type && !previousHook.FirstLonger && hook.FirstLonger)
							{
								segments[2] = new AA4F(segments[2].mjxT, previousHook.Corner);
								fhpl end = previous.Source == dendrite.e() ? graph.ajbS(previous) : graph.wjaN(previous);
								segments[3] = new AA4F(previousHook.Corner, end);
								hook = new SweepHook(edge, dendrite, segments, null, type);
								hook.Predecessor = previousHook;
							}
							else if (type == 2 && previousHook.HookEdge == edge && previousHook.Forward && previousHook.Type == type)
							{
								AA4F[] shifted = new AA4F[4];
								shifted[0] = segments[0];
								shifted[1] = segments[1];
								shifted[2] = new AA4F(segments[1].djx6, previousHook.Corner);
								shifted[3] = new AA4F(previousHook.Corner, new fhpl(previousHook.Corner.rhp3 + segments[1].zjxd(), previousHook.Corner.LhpO + segments[1].Wjxg()));
								SweepHook successor = new SweepHook(edge, dendrite, shifted, hook.Bends, 4);
								successor.Blocked = !straight;
								successor.Predecessor = previousHook;
								hook.Successor = successor;
								items.Add(successor);
							}
						}
					}
					hook.Blocked = !straight;
					hook.Forward = forward;
					items.Add(hook);
				}
				edgeCursor.fj57();
			}
			edges.NqOT();
		}

		/// <summary>
		/// Determines if the edge of the given hook is allowed to be rerouted and reroutes it.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="hook">The hook to examine.</param>
		/// <param name="weights">The edge weight map or null.</param>
		/// <param name="defaultWeight">The edge weight used if no other is given.</param>
		/// <returns>
		/// <c>true</c> iff the edge has been rerouted, <c>false</c> otherwise.
		/// </returns>
		private bool TryReroute(LqyC graph, SweepHook hook, IDataProvider weights, Tlcn defaultWeight)
		{
			fhpl corner = hook.Corner;
			zaldaNia.Algorithms.Edge edge = hook.HookEdge;
			qqOh oldPoints = graph.njav(edge);
			qqOh newPoints = new qqOh();
			bool inOrder = hook.Type == 1 || (hook.Forward ^ (edge.Source != hook.Dendrite.e()));
			if (!inOrder)
			{
				oldPoints.LqOx();
			}
			bool rerouted;
			if (corner == null)
			{
				int index = 0;
				IIterator pointCursor = oldPoints.b();
				while (pointCursor.HasNext())
				{
					fhpl point = (fhpl)pointCursor.Next();
					if (index > 3 || index == 0)
					{
						newPoints.Add(point);
					}
					index++;
				}
				rerouted = true;
			}
			else
			{
				int index = 0;
				double length = -1.0;
				if (!hook.FirstLonger)
				{
					IIterator pointCursor = oldPoints.b();
					while (pointCursor.HasNext())
					{
						fhpl point = (fhpl)pointCursor.Next();
						if (index == 0)
						{
							newPoints.Add(point);
							newPoints.Add(corner);
						}
						else if (index > 3)
						{
							newPoints.Add(point);
							if (index == 4)
							{
								length = point.XhpR(corner);
							}
						}
						index++;
					}
				}
				else
				{
					IIterator pointCursor = oldPoints.b();
					while (pointCursor.HasNext())
					{
						fhpl point = (fhpl)pointCursor.Next();
						if (index == 1)
						{
							newPoints.Add(point);
							newPoints.Add(corner);
							length = point.XhpR(corner);
						}
						else if (index == 0 || index > 4)
						{
							newPoints.Add(point);
						}
						index++;
					}
				}
				rerouted = length >= GetEdgeWeight(edge, weights, defaultWeight);
			}
			if (!inOrder)
			{
				newPoints.LqOx();
			}
			if (rerouted)
			{
				hook.Rerouted = true;
				graph.HjaB(edge, newPoints);
			}
			return rerouted;
		}

		/// <summary>
		/// Reroutes the edge of the given hook through its corner.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="hook">The hook to examine.</param>
		private void RerouteToHook(LqyC graph, SweepHook hook)
		{
			zaldaNia.Algorithms.Edge edge = hook.HookEdge;
			qqOh oldPoints = graph.njav(edge);
			qqOh newPoints = new qqOh();
			bool inOrder = hook.Forward ^ (edge.Source != hook.Dendrite.e());
			if (!inOrder)
			{
				oldPoints.LqOx();
			}
			int index = 0;
			IIterator cursor = oldPoints.b();
			while (cursor.HasNext())
			{
				fhpl point = (fhpl)cursor.Next();
				if (index == 0)
				{
					newPoints.Add(point);
					newPoints.Add(hook.Corner);
				}
				else if (index > 3)
				{
					newPoints.Add(point);
				}
				index++;
			}
			if (!inOrder)
			{
				newPoints.LqOx();
			}
			hook.Rerouted = true;
			graph.HjaB(edge, newPoints);
		}

		/// <summary>
		/// Moves the given bends by the offset of the hook.
		/// </summary>
		/// <param name="hook">The affected hook.</param>
		/// <param name="bends">The bends to move.</param>
		private void MoveBends(SweepHook hook, IList<object> bends)
		{
			double offset = hook.Offset;
			IIterator cursor = mqf8.c<object>(bends);
			while (cursor.HasNext())
			{
				YlAN bend = (YlAN)cursor.Next();
				double dx = hook.Horizontal ? offset : 0.0;
				double dy = !hook.Horizontal ? offset : 0.0;
				if (!hook.Positive)
				{
					dx *= -1.0;
					dy *= -1.0;
				}
				bend.Hje1(bend.X + dx, bend.Y + dy);
			}
		}

		/// <summary>
		/// Moves the bends of the post processor to the middle part of each dendrite edge.
		/// </summary>
		/// <param name="processor">The post processor.</param>
		public virtual void a(BV6y processor)
		{
			IIterator cursor = dendrites.ri();
			while (cursor.HasNext())
			{
				vVbm dendrite = (vVbm)cursor.Next();
				if (dendrite.rj5e())
				{
					MergeBends(processor, dendrite.h().Vhha(), skeleton);
					fqJR hookCursor = dendrite.g().thhs();
					while (hookCursor.vj5N())
					{
						MergeBends(processor, hookCursor.SjnK, skeleton);
						hookCursor.fj57();
					}
				}
			}
		}

		/// <summary>
		/// Collects the bends of all parts of the given edge and assigns them to its third part.
		/// </summary>
		/// <param name="processor">The post processor.</param>
		/// <param name="edge">The given edge.</param>
		/// <param name="skeletonStructure">The skeletal structure.</param>
		private static void MergeBends(BV6y processor, zaldaNia.Algorithms.Edge edge, XV3n skeletonStructure)
		{
			fqJR cursor = skeletonStructure.i(edge);
			int index = 0;
			zaldaNia.Algorithms.Edge middle = null;
			Lqf3 bends = null;
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge part = cursor.SjnK;
				IList<object> partBends = (IList<object>)processor.YVvR.Get(part);
				if (partBends != null)
				{
					if (bends == null)
					{
						bends = new Lqf3();
					}
					bends.ro(partBends);
				}
				if (index == 2)
				{
					middle = part;
				}
				cursor.fj57();
				index++;
			}
			if (middle == null || bends == null)
			{
				return;
			}
			cursor.nj5c();
			while (cursor.vj5N())
			{
				zaldaNia.Algorithms.Edge part = cursor.SjnK;
				if (part != middle)
				{
					processor.YVvR.Set(part, null);
				}
				else
				{
					processor.YVvR.Set(part, bends);
				}
				cursor.fj57();
			}
		}

		/// <summary>
		/// Assigns the stored bend positions to the bends that collide with dendrite edges.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		public virtual void e(LqyC graph)
		{
			IDataProvider bendMap = graph.ijb7(DlAc.flAd);
			if (bendMap == null || bendPositions == null)
			{
				return;
			}
			qqOh items = new qqOh();
			fqJR edgeCursor = graph.Cjbp();
			while (edgeCursor.vj5N())
			{
				zaldaNia.Algorithms.Edge edge = edgeCursor.SjnK;
				vVbm dendrite = this.b(edge);
				if (dendrite != null && !dendrite.d())
				{
					AddSegmentItems(graph, items, edge);
					fqJR hookCursor = dendrite.g().thhs();
					while (hookCursor.vj5N())
					{
						AddSegmentItems(graph, items, hookCursor.SjnK);
						hookCursor.fj57();
					}
				}
				YlAN[] bends = (YlAN[])bendMap.Get(edge);
				if (bends != null)
				{
					for (int index = 0; index < bends.Length; index++)
					{
						YlAN bend = bends[index];
						items.Add(new SweepItem(bend.zj8T.Oje4, bend, edge));
					}
				}
				edgeCursor.fj57();
			}
			lAu0.MAu6(items, new SweepItemComparer(bendPositions));
		}

		/// <summary>
		/// Adds a sweep-line object for each segment of the given edge.
		/// </summary>
		/// <param name="graph">The input graph.</param>
		/// <param name="items">The list of sweep-line objects.</param>
		/// <param name="edge">The edge.</param>
		private static void AddSegmentItems(LqyC graph, qqOh items, zaldaNia.Algorithms.Edge edge)
		{
			ohmq segmentCursor = graph.hja6(edge).ShpT();
			while (segmentCursor.vj5N())
			{
				AA4F segment = segmentCursor.xYv3;
				items.Add(new SweepItem(segment.Oje4, edge));
				segmentCursor.fj57();
			}
		}

		internal virtual void a(Tlcn weight)
		{
			IIterator cursor = dendrites.ri();
			while (cursor.HasNext())
			{
				((vVbm)cursor.Next()).a(hookData, weight);
			}
		}

		/// <summary>
		/// Returns the direction of the specified edge segment.
		/// </summary>
		/// <param name="segment">The edge segment.</param>
		/// <returns>The direction of the segment.</returns>
		internal static VVeD b(AA4F segment)
		{
			fhpl start = segment.mjxT;
			fhpl end = segment.djx6;
			if (segment.KjxF())
			{
				return start.X < end.X ? VVeD.pVeI : VVeD.SVew;
			}
			return start.Y < end.Y ? VVeD.QVef : VVeD.rVe8;
		}

		/// <summary>
		/// Returns the length of the specified edge segment.
		/// </summary>
		/// <param name="segment">The edge segment to return the length for.</param>
		/// <returns>The length of the given edge segment.</returns>
		internal static double a(AA4F segment)
		{
			if (segment.KjxF())
			{
				return Math.Abs(segment.zjxd());
			}
			if (segment.njx9())
			{
				return Math.Abs(segment.Wjxg());
			}
			throw new InvalidOperationException("Non-orthogonal segment found.");
		}

		/// <summary>
		/// Copies the dendrite information of the given edge to its new twin-edges.
		/// </summary>
		/// <param name="edge">The input edge.</param>
		/// <param name="twins">The new twin-edges.</param>
		public virtual void lj5O(zaldaNia.Algorithms.Edge edge, zaldaNia.Algorithms.Edge[] twins)
		{
			vVbm dendrite = this.b(edge);
			if (dendrite != null)
			{
				for (int index = 0; index < twins.Length; index++)
				{
					dendriteByEdge.Set(twins[index], dendrite);
					dendrite.c(twins[index]);
				}
			}
		}

		/// <summary>
		/// Reverse operation of <see cref="lj5O"/>.
		/// </summary>
		/// <param name="twins">The twin-edges.</param>
		/// <param name="edge">The returned edge.</param>
		public virtual void lj51(zaldaNia.Algorithms.Edge[] twins, zaldaNia.Algorithms.Edge edge)
		{
			for (int index = 0; index < twins.Length; index++)
			{
				vVbm dendrite = this.b(twins[index]);
				if (dendrite != null && dendriteByEdge.Get(edge) == null)
				{
					dendriteByEdge.Set(edge, dendrite);
					dendrite.c(edge);
					return;
				}
			}
		}

		public virtual void Aj5m(zaldaNia.Algorithms.Edge edge, VVY4[] first, VVY4[] second)
		{
		}

		public virtual void jj5p(zaldaNia.Algorithms.Edge edge, VVY4[] first, VVY4[] second)
		{
		}

		/// <summary>
		/// Assigns the stored position to a bend that meets a segment of another edge.
		/// </summary>
		private class SweepItemComparer : lAu0.wAuB
		{
			private Bqwq positions;

			internal SweepItemComparer(Bqwq bendPositions)
			{
				positions = bendPositions;
			}

			public virtual void Ej2q(object first, object second)
			{
				SweepItem firstItem = (SweepItem)first;
				SweepItem secondItem = (SweepItem)second;
				if (firstItem.a() != secondItem.a())
				{
					SweepItem bendItem = firstItem.a() ? firstItem : secondItem;
					SweepItem segmentItem = firstItem.a() ? secondItem : firstItem;
					if (bendItem.ItemEdge != segmentItem.ItemEdge)
					{
						ApplyPosition(bendItem.Bend);
					}
				}
			}

			private void ApplyPosition(YlAN bend)
			{
				fhpl position = positions != null ? (fhpl)positions[bend] : null;
				if (position != null)
				{
					bend.zj8T.NYl1 = position;
				}
			}
		}

		/// <summary>
		/// An edge segment or bend inserted into the sweep-line structure.
		/// </summary>
		internal class SweepItem : pAuO
		{
			private readonly vAxE shape;
			internal readonly YlAN Bend;
			internal readonly zaldaNia.Algorithms.Edge ItemEdge;
			private readonly sbyte kind;

			internal SweepItem(vAxE shape, zaldaNia.Algorithms.Edge edge)
			{
				this.shape = shape;
				Bend = null;
				ItemEdge = edge;
				kind = 0;
			}

			internal SweepItem(vAxE shape, YlAN bend, zaldaNia.Algorithms.Edge edge)
			{
				this.shape = shape;
				Bend = bend;
				ItemEdge = edge;
				kind = 1;
			}

			public virtual vAxE sjev()
			{
				return shape;
			}

			/// <summary>
			/// Determines whether this object is a bend object.
			/// </summary>
			public virtual bool a()
			{
				return kind == 1;
			}
		}

		/// <summary>
		/// Marks hooks that meet an obstacle in the sweep-line structure as blocked.
		/// </summary>
		private class SweepHookComparer : lAu0.wAuB
		{
			public virtual void Ej2q(object first, object second)
			{
				SweepHook firstHook = (SweepHook)first;
				SweepHook secondHook = (SweepHook)second;
				int firstType = firstHook.Type;
				int secondType = secondHook.Type;
				if (firstType != 0 && secondType == 0)
				{
					firstHook.Blocked = true;
				}
				if (secondType != 0 && firstType == 0)
				{
					secondHook.Blocked = true;
				}
			}
		}

		/// <summary>
		/// Represents a dendrite hook or an obstacle inserted into the sweep-line structure.
		/// </summary>
		private class SweepHook : pAuO
		{
			internal readonly int Type;
			private readonly vAxE shape;
			internal zaldaNia.Algorithms.Edge HookEdge;
			internal vVbm Dendrite;
			internal IList<object> Bends;
			internal bool Blocked;
			internal double Offset;
			internal bool Horizontal;
			internal bool Positive;
			internal fhpl Corner;
			internal bool FirstLonger;
			internal bool Rerouted;
			internal SweepHook Predecessor;
			internal SweepHook Successor;
			internal bool Forward = true;

			internal SweepHook(zaldaNia.Algorithms.Edge edge, vVbm dendrite, AA4F[] segments, IList<object> bends, int type)
			{
				Type = type;
				HookEdge = edge;
				Dendrite = dendrite;
				Bends = bends;
				if (type == 1 || type == 3)
				{
					shape = CreateShape(segments);
				}
				else if (type == 2 || type == 4)
				{
					shape = CreateParallelShape(segments);
				}
				else
				{
					throw new ArgumentException("Unexpected sweep-line object type.");
				}
			}

			internal SweepHook(vAxE shape)
			{
				Type = 0;
				this.shape = shape;
			}

			public virtual vAxE sjev()
			{
				return shape;
			}

			/// <summary>
			/// Creates the sweep-line representation for edge segments whose second and fourth
			/// segment point in the same direction.
			/// </summary>
			/// <param name="segments">The edge segments.</param>
			/// <returns>The sweep-line representation for the given edge segments.</returns>
			private vAxE CreateParallelShape(AA4F[] segments)
			{
				VVeD firstDirection = jVb7.b(segments[1]);
				VVeD lastDirection = jVb7.b(segments[3]);
				if (firstDirection != lastDirection)
				{
					return CreateShape(segments);
				}
				VVeD startDirection = jVb7.b(segments[0]);
				fhpl origin;
				if (startDirection == VVeD.rVe8)
				{
					if (firstDirection != VVeD.pVeI)
					{
						origin = segments[3].mjxT;
						Positive = true;
					}
					else
					{
						origin = new fhpl(segments[1].mjxT.X, segments[3].mjxT.Y);
						Positive = false;
					}
					Horizontal = true;
				}
				else if (startDirection == VVeD.QVef)
				{
					if (firstDirection != VVeD.pVeI)
					{
						origin = segments[2].mjxT;
						Positive = true;
					}
					else
					{
						origin = segments[1].mjxT;
						Positive = false;
					}
					Horizontal = true;
				}
				else if (startDirection != VVeD.pVeI)
				{
					if (firstDirection != VVeD.QVef)
					{
						origin = segments[3].mjxT;
						Positive = true;
					}
					else
					{
						origin = new fhpl(segments[3].mjxT.X, segments[1].mjxT.Y);
						Positive = false;
					}
					Horizontal = false;
				}
				else
				{
					if (firstDirection != VVeD.QVef)
					{
						origin = segments[2].mjxT;
						Positive = true;
					}
					else
					{
						origin = segments[1].mjxT;
						Positive = false;
					}
					Horizontal = false;
				}
				double width;
				double height;
				if (!startDirection.e())
				{
					width = jVb7.a(segments[2]);
					height = jVb7.a(segments[1]);
					Corner = new fhpl(segments[3].mjxT.X, segments[1].mjxT.Y);
				}
				else
				{
					width = jVb7.a(segments[1]);
					height = jVb7.a(segments[2]);
					Corner = new fhpl(segments[1].mjxT.X, segments[3].mjxT.Y);
				}
				Offset = jVb7.a(segments[1]);
				return new vAxE(origin, new Bhm5(width, height));
			}

			/// <summary>
			/// Creates the sweep-line representation for the given edge segments.
			/// </summary>
			/// <param name="segments">The edge segments.</param>
			/// <returns>The sweep-line representation for the given edge segments.</returns>
			private vAxE CreateShape(AA4F[] segments)
			{
				double firstLength = jVb7.a(segments[1]);
				double lastLength = jVb7.a(segments[3]);
				bool equal = firstLength == lastLength;
				bool firstLonger = firstLength > lastLength;
				VVeD startDirection = jVb7.b(segments[0]);
				fhpl origin;
				if (VVeD.rVe8 == startDirection)
				{
					if (segments[1].mjxT.X < segments[1].djx6.X)
					{
						origin = firstLonger ? segments[3].djx6 : new fhpl(segments[1].mjxT.X, segments[3].djx6.Y);
						Positive = false;
					}
					else
					{
						origin = segments[3].mjxT;
						Positive = true;
					}
					Horizontal = true;
				}
				else if (VVeD.QVef == startDirection)
				{
					if (segments[1].mjxT.X < segments[1].djx6.X)
					{
						origin = firstLonger ? new fhpl(segments[3].djx6.X, segments[1].mjxT.Y) : segments[1].mjxT;
						Positive = false;
					}
					else
					{
						origin = segments[1].djx6;
						Positive = true;
					}
					Horizontal = true;
				}
				else if (VVeD.pVeI == startDirection)
				{
					if (segments[1].djx6.Y > segments[1].mjxT.Y)
					{
						origin = firstLonger ? new fhpl(segments[1].mjxT.X, segments[3].djx6.Y) : segments[1].mjxT;
						Positive = false;
					}
					else
					{
						origin = segments[1].djx6;
						Positive = true;
					}
					Horizontal = false;
				}
				else
				{
					if (segments[1].djx6.Y > segments[1].mjxT.Y)
					{
						origin = firstLonger ? segments[3].djx6 : new fhpl(segments[3].djx6.X, segments[1].mjxT.Y);
						Positive = false;
					}
					else
					{
						origin = segments[3].mjxT;
						Positive = true;
					}
					Horizontal = false;
				}
				double width;
				double height;
				if (startDirection.e())
				{
					width = Math.Min(firstLength, lastLength);
					height = jVb7.a(segments[2]);
					if (!equal)
					{
						Corner = firstLonger ? new fhpl(segments[3].djx6.X, segments[1].djx6.Y) : new fhpl(segments[1].mjxT.X, segments[3].mjxT.Y);
					}
					Offset = width;
				}
				else
				{
					width = jVb7.a(segments[2]);
					height = Math.Min(firstLength, lastLength);
					if (!equal)
					{
						Corner = firstLonger ? new fhpl(segments[1].mjxT.X, segments[3].djx6.Y) : new fhpl(segments[3].mjxT.X, segments[1].mjxT.Y);
					}
					Offset = height;
				}
				FirstLonger = firstLonger;
				return new vAxE(origin, new Bhm5(width, height));
			}
		}
	}
}
