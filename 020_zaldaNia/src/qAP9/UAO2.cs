/*
 * Places the graph's nodes on circles group by group, then shifts nested nodes by their groups'
 * offsets. Cj2m runs PlaceNodes and then f() when FAuf is set. PlaceNodes places inner groups
 * before their parents, and MoveChildren then carries each group's OAu8/OAuD offsets down to its
 * members. For each group, a sequence is prepared through WAOF and an XV51 is built and run,
 * either once or twice (for directions 0 and 1).
 */
namespace qAP9
{
	internal class UAO2 : BAuJ
	{
		protected override void Cj2m(LqyC graph)
		{
			LqyC graphExt = graph;
			bool flag = this.EAuI;
			if (this.sA3h)
			{
				// A single pass is chosen only when sA3h is set and there is no grouping.
				bool flag2 = this.qAus == null;
				this.PlaceNodes(graphExt, flag, flag2);
				if (this.FAuf != null)
				{
					this.f();
				}
			}
			else
			{
				bool flag2 = false;
				this.PlaceNodes(graphExt, flag, flag2);
				if (this.FAuf != null)
				{
					this.f();
				}
			}
		}

		public UAO2()
		{
		}

		///
		/// <summary>
		/// Perform node placement. </summary>
		/// 
		private void PlaceNodes(LqyC graph, bool includeExtras, bool singlePass)
		{
			if (this.qAus == null)
			{
				// Without a grouping, every graph node is placed as one set with no group box.
				this.PlaceGroup((klQi) null, (rAp6) null, new Cqsf(graph.Vjbm()), includeExtras, singlePass);
				return;
			}
			this.PlaceGroup(this.qAus, this.qAus.kYUL, this.qAus.aYUs(this.qAus.kYUL), includeExtras, singlePass);
			this.MoveChildren(this.qAus.kYUL, this.qAus.aYUs(this.qAus.kYUL));
		}

		private void PlaceGroup(klQi grouping, rAp6 group, Cqsf nodes, bool includeExtras, bool singlePass)
		{
			if (grouping != null)
			{
				gqJh cursor = nodes.iqsw();
				while (cursor.vj5N())
				{
					rAp6 nAp = cursor.qjnJ;
					if (grouping.gYU8(nAp))
					{
						// Child groups are placed before this level and never with the extras,
						// which only the top call can add.
						this.PlaceGroup(grouping, nAp, grouping.aYUs(nAp), false, singlePass);
					}
					cursor.fj57();
				}
			}
			lqaY lst = new lqaY();
			UAO2.GroupBox bufferRect = null;
			if (group != null)
			{
				bufferRect = new UAO2.GroupBox(this.tAuL, group);
				lst.a((object) bufferRect);
			}
			lqaY lst2 = new lqaY(nodes.Count);
			gqJh cursor2 = nodes.iqsw();
			while (cursor2.vj5N())
			{
				rAp6 nAp2 = cursor2.qjnJ;
				int rank;
				// rank is the mApJ index of the node's parent group, or -1 when the node has none.
				if (grouping != null && grouping.MYUt(nAp2) != null)
				{
					rank = grouping.MYUt(nAp2).mApJ();
				}
				else
				{
					rank = -1;
				}
				BAuJ.EA3d e3d = base.a(this.tAuL, nAp2, rank);
				lst.a((object) e3d);
				lst2.a((object) e3d);
				if (bufferRect != null)
				{
					e3d.a(bufferRect);
				}
				cursor2.fj57();
			}
			this.PlaceOnCircles(lst2, lst, includeExtras, singlePass);
		}

		private void PlaceOnCircles(lqaY entries, lqaY elements, bool includeExtras, bool singlePass)
		{
			// Direction OA3R is used as is unless it is 2 without singlePass. In that case
			// direction 0 and direction 1 run one after the other.
			if (singlePass || this.OA3R != 2)
			{
				iAjG.YAjt sequence = this.PrepareSequence(entries, this.OA3R);
				XV51 placement = this.CreatePlacement(elements, this.OA3R, includeExtras, sequence.VAjL, sequence.WAjn, singlePass);
				// When aAun.nYq9() is true, the method returns before f() and the final a call.
				if (this.aAun.nYq9())
				{
					return;
				}
				placement.f();
				this.a(sequence, sequence);
				return;
			}
			iAjG.YAjt first = this.PrepareSequence(entries, (sbyte) 0);
			// Each pass gets its own copy of elements, because CreatePlacement may append extra
			// elements to the list it is given.
			XV51 firstPlacement = this.CreatePlacement(new lqaY(elements), (sbyte) 0, includeExtras, first.VAjL, first.WAjn, false);
			if (this.aAun.nYq9())
			{
				return;
			}
			firstPlacement.f();
			iAjG.YAjt second = this.PrepareSequence(entries, (sbyte) 1);
			XV51 secondPlacement = this.CreatePlacement(new lqaY(elements), (sbyte) 1, includeExtras, second.VAjL, second.WAjn, false);
			if (this.aAun.nYq9())
			{
				return;
			}
			secondPlacement.f();
			this.a(first, second);
		}

		private lqaY SelectNonGroupNodes(lqaY nodes)
		{
			lqaY objects = new lqaY();
			for (int i = 0; i < nodes.a(); i++)
			{
				iAjG.vAjI node = (iAjG.vAjI) nodes.b(i);
				BAuJ.EA3d e3d = (BAuJ.EA3d) node.an();
				// Group nodes are left out, so PrepareSequence aligns only ordinary nodes.
				if (this.qAus != null && this.qAus.gYU8(e3d.i()))
				{
					continue;
				}
				objects.a((object) node);
			}
			return objects;
		}

		private iAjG.YAjt PrepareSequence(lqaY entries, sbyte direction)
		{
			lqaY lst = this.d(entries);
			WAOF.a(this.SelectNonGroupNodes(lst), direction);
			return this.a(direction, lst);
		}

		private XV51 CreatePlacement(lqaY elements, sbyte direction, bool includeExtras, lqaY first, lqaY second, bool singlePass)
		{
			// Extras are added only when includeExtras is set and WAuw is not null. Their count
			// comes from FAuf.eYFs() and FAuf.DYFa().
			if (includeExtras)
			{
				if (this.WAuw != null)
				{
					lqaY lst = this.a(this.FAuf.eYFs().Count, this.FAuf.DYFa().Count, direction);
					elements.a(lst);
				}
			}
			XV51 yv = new XV51(elements, this.aAun);
			yv.a(true);
			if (includeExtras)
			{
				if (this.WAuw != null)
				{
					this.a(yv, second, first, direction, singlePass);
				}
			}
			this.b(yv, second, first);
			this.c(yv, second, first);
			if (singlePass)
			{
				this.a(yv, second, first);
			}
			else
			{
				this.a(yv, second, first, direction);
			}
			return yv;
		}

		protected override void Rj2U(XV51 placement, sbyte direction, iAjG.vAjI node, oVK7 circle)
		{
			lqaY lst = new lqaY();
			lst.a((object) circle);
			lqaY lst2 = new lqaY();
			lqaY neighbours = node.LAjf;
			for (int i = 0; i < neighbours.a(); i++)
			{
				mA3b bufferRect = (mA3b) ((iAjG.vAjI) neighbours.b(i)).an();
				lst2.a((object) bufferRect);
			}
			placement.a(lst, lst2, direction, this.OA3V);
		}

		private void MoveChildren(rAp6 parent, Cqsf children)
		{
			// Members of the root group keep their positions, while members of other groups move
			// by the parent's offsets. With a parent offset of (10, 5), a member at (2, 3) moves
			// to (12, 8) and its own offset grows by (10, 5).
			if ((object) parent != (object) this.qAus.kYUL)
			{
				double num = this.OAu8[parent.mApJ()];
				double num2 = this.OAuD[parent.mApJ()];
				gqJh cursor = children.iqsw();
				while (cursor.vj5N())
				{
					rAp6 nAp = cursor.qjnJ;
					fhpl value = this.tAuL.JjK9(nAp);
					this.tAuL.djKu(nAp, value.rhp3 + num, value.LhpO + num2);
					this.OAu8[nAp.mApJ()] += num;
					this.OAuD[nAp.mApJ()] += num2;
					cursor.fj57();
				}
			}
			// Recursion happens after the shift, so nested groups receive the offsets their
			// parents have already accumulated.
			gqJh cursor2 = children.iqsw();
			while (cursor2.vj5N())
			{
				rAp6 nAp2 = cursor2.qjnJ;
				if (this.qAus.vYUD(nAp2))
				{
					this.MoveChildren(nAp2, this.qAus.aYUs(nAp2));
				}
				cursor2.fj57();
			}
		}

		protected override ihHA zj29(iAjG.lAjW circle)
		{
			for (int i = 0; i < circle.zAjX.a(); i++)
			{
				rAp6 nAp = ((BAuJ.EA3d) ((iAjG.vAjI) circle.zAjX.b(i)).an()).i();
				// The result is the first non-null WAuw entry among the circle's nodes, in list
				// order, or null if there is none.
				ihHA result = (ihHA) this.WAuw.Get(nAp);
				if (result == null)
				{
					continue;
				}
				return result;
			}
			return null;
		}

		protected override bool Ij2p(iAjG.lAjW circle)
		{
			return true;
		}

		/// <summary>
		/// Wrapper class for group node rects. </summary>
		private class GroupBox : FA3X
		{
			private vAxE bounds;

			internal GroupBox(LqyC graph, rAp6 group) : base(graph, group, true)
			{
				this.bounds = graph.QjaU(group);
			}

			public override vAxE Hj2B()
			{
				return this.bounds;
			}

			public override bool @as()
			{
				return true;
			}

			public override bool at()
			{
				return false;
			}

			public override void ej2E(vAxE rect)
			{
				this.bounds = rect;
				// The group node is resized to the rectangle and centred on it. For example, a 40
				// by 30 rectangle at (10, 20) gets centre (30, 35).
				double num = rect.BAxN + rect.EhmX / 2.0;
				double num2 = rect.cAx7 + rect.rhmJ / 2.0;
				jA3r.Mjem(base.i(), rect.EhmX, rect.rhmJ);
				jA3r.djKu(base.i(), num, num2);
			}
		}
	}
}
