using System;
using zaldaNia.Algorithms.Util;

namespace qAP9
{
	/// <summary>
	/// A layout stage that applies its calculators to all movable nodes, in a shuffled order
	/// and optionally in parallel batches.
	/// </summary>
	internal class aVy6 : MVsp
	{
		private rAp6[] nodeOrder;

		private int graphRevision;

		private bool swapDistantNodes;
		private int batchSize;

		private DVIV tempVector;

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		internal aVy6() : this(false)
		{
		}

		private double padding = 0.25;

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		internal aVy6(bool swapDistantNodes)
		{
			tempVector = new zVy9();
			this.swapDistantNodes = swapDistantNodes;
		}

		/// <summary>
		/// Returns the padding amount.
		/// </summary>
		/// <returns> the padding amount. </returns>
		public virtual double a()
		{
			return padding;
		}

		/// <summary>
		/// Sets the padding amount.
		/// The default amount is 0.25.
		/// </summary>
		/// <param name="value"> the padding amount to set </param>
		public virtual void a(double value)
		{
			padding = value;
		}

		/// <summary>
		/// Returns whether distant nodes are swapped in the processing order.
		/// </summary>
		public virtual bool b()
		{
			return swapDistantNodes;
		}

		/// <summary>
		/// Sets whether distant nodes are swapped in the processing order.
		/// </summary>
		public virtual void a(bool value)
		{
			swapDistantNodes = value;
		}

		public override void jjJV()
		{
			nodeOrder = null;
			graphRevision = -1;
		}

		public override void YjJq(fVsQ f)
		{
			iVD8 g = f.fjJY();
			if (nodeOrder == null || graphRevision != g.kv())
			{
				nodeOrder = CreateNodeOrder(g);
			}
			if (f.OjJR().p())
			{
				Lqf3 h = new Lqf3(nodeOrder.Length);
				for (int i = 0; i < nodeOrder.Length; i += batchSize)
				{
					h.Clear();
					int j = System.Math.Min(i + batchSize - 1, nodeOrder.Length - 1);
					for (int k = i; k <= j; k++)
					{
						iVD8.DV8p l = g.b(nodeOrder[k]);
						if (l.ls() != 1.0)
						{
							h.Add(new aVy6.DVyi(this, l, f));
						}
						else
						{
							l.f();
							l.d(YVsF.TjJ0(l, f));
						}
					}
					Lqsr s;
					if (h.get_Count() < 10)
					{
						s = f.kjJu();
					}
					else
					{
						s = f.UjJ3();
					}
					s.ljsV(h);
					IIterator m = h.ri();
					while (m.HasNext())
					{
						iVD8.DV8p n = ((DVyi) m.Next()).a();
						UpdateNode(n, f);
					}
					Reorder(i, j, f);
				}
				return;
			}
			for (int o = 0; o < nodeOrder.Length; o++)
			{
				iVD8.DV8p p = g.b(nodeOrder[o]);
				if (p.ls() != 1.0)
				{
					b(p, f);
				}
				else
				{
					p.f();
					p.d(YVsF.TjJ0(p, f));
				}
			}
			for (int q = 0; q < nodeOrder.Length; q++)
			{
				iVD8.DV8p r = g.b(nodeOrder[q]);
				if (r.ls() == 1.0)
				{
					continue;
				}
				UpdateNode(r, f);
				Reorder(q, q, f);
			}
		}

		private void Reorder(int first, int last, fVsQ context)
		{
			vV8G f = context.ne();
			double g = f.k6();
			if (swapDistantNodes)
			{
				int span = last - first + 1;
				for (int i = first; i <= last; i++)
				{
					if (f.GjJE(nodeOrder[i]).lp() > g * (2.0 - padding))
					{
						Swap(i, (i + span) % nodeOrder.Length);
					}
				}
				if (nodeOrder.Length > 2)
				{
					for (int j = first; j <= last; j++)
					{
						if (context.ni().c(0, 2) == 1)
						{
							Swap(context.ni().c(last + 1, last + batchSize) % nodeOrder.Length, context.ni().c(last + 1, last + batchSize) % nodeOrder.Length);
						}
					}
				}
			}
			else
			{
				for (int k = first; k <= last; k++)
				{
					Swap(k, context.ni().ejsh(k + 1));
				}
			}
		}

		protected internal virtual void b(iVD8.DV8p node, fVsQ context)
		{
			node.f();
			DVIV vector = new zVy9();
			for (int index = 0; index < MVs9.Count; index++)
			{
				XVsv calculator = (XVsv) MVs9[index];
				vector.MjJM();
				a(node);
				iVIq result = calculator.cjJl(node, context, vector);
				node.b(result);
				a(calculator);
			}
		}

		private void UpdateNode(iVD8.DV8p node, fVsQ context)
		{
			node.d(YVsF.TjJ0(node, context));
			tempVector.MjJM();
			gVsU.njJT(node, context, tempVector);
		}

		private rAp6[] CreateNodeOrder(iVD8 graph)
		{
			graphRevision = graph.kv();
			batchSize = graph.k5().qAm8() / 3 + 1;
			return graph.k5().DAmL();
		}

		protected virtual void a(iVD8.DV8p A_0)
		{
		}

		protected virtual void a(XVsv A_0)
		{
		}

		private void Swap(int first, int second)
		{
			if (first != second)
			{
				rAp6 f = nodeOrder[second];
				nodeOrder[second] = nodeOrder[first];
				nodeOrder[first] = f;
			}
		}

		internal class DVyi : UVXA
		{
			private readonly aVy6 owner;

			private iVD8.DV8p node;

			private fVsQ context;

			/// <param name="owner"> the stage this job belongs to </param>
			/// <param name="node"> the node to handle </param>
			/// <param name="context"> the layout context </param>
			internal DVyi(aVy6 owner, iVD8.DV8p node, fVsQ context)
			{
				this.owner = owner;
				this.node = node;
				this.context = new aVy6.HVyk(context);
			}

			/// <summary>
			/// Returns the node this job should handle.
			/// </summary>
			/// <returns> the node this job handles </returns>
			public virtual iVD8.DV8p a()
			{
				return node;
			}

			public virtual void TjWg()
			{
				owner.b(node, context);
			}
		}

		internal class HVyk : fVsQ
		{
			private readonly fVsQ inner;

			private hqDO random;

			internal HVyk(fVsQ inner)
			{
				this.inner = inner;
				random = new hqDO(inner.ni().a());
			}

			internal override SVDe OjJR()
			{
				return inner.OjJR();
			}

			public override long nb()
			{
				return inner.nb();
			}

			public override double nc()
			{
				return inner.nc();
			}

			internal override void xjJG(double f)
			{
				inner.xjJG(f);
			}

			public override vV8G ne()
			{
				return inner.ne();
			}

			internal override void IjJP(iVD8 f)
			{
				inner.IjJP(f);
			}

			public override int ng()
			{
				return inner.ng();
			}

			internal override void tjJj(int f)
			{
				inner.tjJj(f);
			}

			public override hqDO ni()
			{
				return random;
			}

			public override long nj()
			{
				return inner.nj();
			}

			internal override iVD8 fjJY()
			{
				return inner.fjJY();
			}

			public override double nl()
			{
				return inner.nl();
			}

			public override double nm()
			{
				return inner.nm();
			}

			internal override Lqsr kjJu()
			{
				return inner.kjJu();
			}

			internal override Lqsr UjJ3()
			{
				return inner.UjJ3();
			}

			internal override void FjJO()
			{
				inner.FjJO();
			}
		}
	}
}
