/*
 * Feeds every node of a layout graph to the base resolver SVgm as an item and writes the resolved
 * boxes back. pjWu wraps each node in a NodeItem, passes the list to d, and then runs the base
 * step. Each item reads its box from the graph, its weight from the provider stored under pqMZ
 * (weight 1 when there is none), and its insets according to the mode flag. ej2E writes the
 * results back. JqMz is a data map whose members do nothing; NodeLayoutProvider extends it and
 * returns the graph's layout object for a node.
 */
using System;

namespace qAP9
{
	internal class nqMw : SVgm
	{
		/// <summary>
		/// Key of an optional per-node weight provider; the constructor reads it once and
		/// NodeItem.jj2v uses the result.
		/// </summary>
		public static readonly object pqMZ = "y.layout.constraints.NodeConstraintResolver.NODE_WEIGHT_DPKEY";

		private readonly IDataProvider nodeWeights;

		private bool alternativeMode;

		public virtual bool a()
		{
			return alternativeMode;
		}

		public virtual void a(bool value)
		{
			alternativeMode = value;
		}

		public nqMw(LqyC layoutGraph)
			: base(layoutGraph, new NodeLayoutProvider(layoutGraph), null)
		{
			nodeWeights = layoutGraph.ijb7(pqMZ);
		}

		public override void pjWu()
		{
			lqaY items = new lqaY();
			gqJh cursor = SVg6.Vjbm();
			while (cursor.vj5N())
			{
				rAp6 node = cursor.qjnJ;
				NodeItem item = new NodeItem(this, SVg6, node);
				items.a(item);
				cursor.fj57();
			}
			d(items);
			base.pjWu();
		}

		private sealed class NodeLayoutProvider : JqMz
		{
			private readonly LqyC graph;

			public NodeLayoutProvider(LqyC layoutGraph)
			{
				graph = layoutGraph;
			}

			public override object Get(object key)
			{
				return graph.JjK9((rAp6)key);
			}
		}

		private class NodeItem : FA3X
		{
			private readonly nqMw owner;

			internal NodeItem(nqMw resolver, LqyC layoutGraph, rAp6 node)
				: base(layoutGraph, node, true)
			{
				owner = resolver;
			}

			public override bool @as()
			{
				return true;
			}

			public override bool at()
			{
				return false;
			}

			public override vAxE Hj2B()
			{
				if (iA3K != null)
				{
					return iA3K;
				}
				double width = jA3r.rjam(yA3J);
				double height = jA3r.Cjap(yA3J);
				double centerX = jA3r.ajKU(yA3J);
				double centerY = jA3r.EjKF(yA3J);
				// The box is built from the centre and then cached; a 30x10 node centred at
				// (50,20) gives x 35, y 15.
				iA3K = new vAxE(centerX - width / 2d, centerY - height / 2d, width, height);
				return iA3K;
			}

			public override double jj2v()
			{
				// With no provider, every node weighs 1. A negative weight stops the run with an
				// exception instead of being clamped.
				double weight = owner.nodeWeights != null ? owner.nodeWeights.GetDouble(yA3J) : 1d;
				if (weight < 0d)
				{
					throw new InvalidOperationException("No node may have a negative weight");
				}
				return weight;
			}

			public override Insets Xj2k()
			{
				return this.a(owner.alternativeMode);
			}

			public override void ej2E(vAxE bounds)
			{
				double width = SVgm.a(bounds.EhmX, 10000d);
				double height = SVgm.a(bounds.rhmJ, 10000d);
				double centerX = SVgm.a(bounds.BAxN + width / 2d, 10000d);
				double centerY = SVgm.a(bounds.cAx7 + bounds.rhmJ / 2d, 10000d);
				// Size is written only when l() holds and ja() does not, and position only when
				// iy() is false, so either one can stay unchanged.
				if (l() && !ja())
				{
					jA3r.Mjem(yA3J, width, height);
				}
				if (!iy())
				{
					jA3r.djKu(yA3J, centerX, centerY);
				}
			}
		}
	}

	/// <summary>
	/// Every setter discards its value and every getter returns null, false or 0, so subclasses
	/// override only the keys they serve.
	/// </summary>
	internal abstract class JqMz : NqCc, IDataProvider, IDataAcceptor, CAMh
	{
		public virtual void Set(object key, object value)
		{
		}

		public virtual object Get(object key)
		{
			return null;
		}

		public virtual void SetBool(object key, bool value)
		{
		}

		public virtual bool GetBool(object key)
		{
			return false;
		}

		public virtual void SetDouble(object key, double value)
		{
		}

		public virtual double GetDouble(object key)
		{
			return 0d;
		}

		public virtual void SetInt(object key, int value)
		{
		}

		public virtual int GetInt(object key)
		{
			return 0;
		}

		protected JqMz()
		{
		}
	}
}
