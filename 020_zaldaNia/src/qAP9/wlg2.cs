/*
 * Collects spatial layout constraints for the nodes of one graph into a single PVJv store. Each
 * public adder clears the empty flag and forwards its node ids and numbers to an overload on that
 * store, passing the Wlgk value as an sbyte. The two shape adders also record their node ids in a
 * lazily created oqwb set. rjb3 swaps in a fresh store and resets the flag. TjeK detaches the
 * factory from its graph and drops the store and the shape set.
 */
namespace qAP9
{
	/// <summary>
	/// Allows the setting and creation of constraints that can govern
	/// graph layout by specifying spatial properties the resulting layout is to
	/// fulfill.
	/// </summary>
	public class wlg2
	{
		private PVJv constraints;

		internal static readonly mhh5<System.Collections.Generic.HashSet<object>> slg7 = new mhh5<System.Collections.Generic.HashSet<object>>(typeof(wlg2), "ConstraintFactory", "ShapeNodeDpKey");

		private zaldaNia.Algorithms.Graph graph;

		/// <summary>
		/// Starts true. Every adder sets it to false, and only rjb3 sets it back; guOg reports it.
		/// </summary>
		private bool constraintsEmpty = true;

		/// <summary>
		/// Stays null until the first rYP2 or MYPb call, which creates it through AddShapeNodes.
		/// </summary>
		internal oqwb llgN;

		/// <summary>
		/// Initializes a new ConstraintFactory for the given graph.
		/// </summary>
		/// <param name="b">The graph whose nodes are referenced by the constraints.</param>
		internal wlg2(zaldaNia.Algorithms.Graph b)
		{
			graph = b;
			constraints = new PVJv();
		}

		internal virtual PVJv WYP9()
		{
			return constraints;
		}

		public virtual void DYPU([NotNull] object nodeId1, [NotNull] object nodeId2, double b, Wlgk c)
		{
			constraintsEmpty = false;
			constraints.a(nodeId1, nodeId2, b, (sbyte) c);
		}

		public virtual void TYPF([NotNull] object nodeId1, [NotNull] object nodeId2, double b)
		{
			// Zero is accepted. A negative value throws before the flag changes, so a rejected
			// call leaves guOg's answer as it was.
			if (b < 0)
			{
				throw new System.ArgumentException("The minimumDistance can not be negative");
			}
			constraintsEmpty = false;

			constraints.a(nodeId1, nodeId2, b);
		}

		public virtual void vYPT([NotNull] System.Collections.Generic.IList<object> nodeIds, double b, double c)
		{
			constraintsEmpty = false;
			((SVJe) constraints).a(nodeIds, b, c);
		}

		public virtual void tYP0([NotNull] System.Collections.Generic.IList<object> nodeIds, double b, double c, double d, double e)
		{
			constraintsEmpty = false;
			constraints.a(nodeIds, b, c, d, e);
		}

		public virtual void hYP6([NotNull] System.Collections.Generic.IList<object> nodeIds, Wlgk b)
		{
			constraintsEmpty = false;
			constraints.a(nodeIds, (sbyte) b);
		}

		public virtual void UYPv([NotNull] System.Collections.Generic.IList<object> idSetA, [NotNull] System.Collections.Generic.IList<object> idSetB, Wlgk b, double c)
		{
			constraintsEmpty = false;
			constraints.a(idSetA, idSetB, (sbyte) b, c);
		}

		public virtual void aYPB([NotNull] System.Collections.Generic.IList<object> nodeIds, Wlgk b)
		{
			constraintsEmpty = false;
			constraints.b(nodeIds, (sbyte) b);
		}

		public virtual void aYPB([NotNull] System.Collections.Generic.IList<object> nodeIds, Wlgk b, double c)
		{
			constraintsEmpty = false;
			((SVJe) constraints).a(nodeIds, (sbyte) b, c);
		}

		public virtual void iYPE([NotNull] System.Collections.Generic.IList<object> orderedNodeIds, Wlgk b)
		{
			constraintsEmpty = false;
			constraints.c(orderedNodeIds, (sbyte) b);
		}

		public virtual void jYPe([NotNull] System.Collections.Generic.IList<object> nodeIds, Wlgk b)
		{
			constraintsEmpty = false;
			// Two entries are added for the same ids and Wlgk value, one through d and one through
			// b.
			constraints.d(nodeIds, (sbyte) b);
			constraints.b(nodeIds, (sbyte) b);
		}

		public virtual void jYPe([NotNull] System.Collections.Generic.IList<object> nodeIds, Wlgk b, double c)
		{
			constraintsEmpty = false;
			// The overload with c adds the spaced entry and then the same plain entry as the
			// two-argument b call.
			constraints.b(nodeIds, (sbyte) b, c);
			constraints.b(nodeIds, (sbyte) b);
		}

		public virtual void rYP2([NotNull] System.Collections.Generic.IList<object> nodeIds, bool b, double c = 0)
		{
			// Zero, the default, is accepted. A negative ratio throws before any state changes.
			if (c < 0)
			{
				throw new System.ArgumentException("Aspect ratio must be non-negative");
			}
			constraintsEmpty = false;
			AddShapeNodes(nodeIds);
			kVKC.KVKZ constraint = new kVKC.KVKZ(1, c);
			constraint.a(b);
			constraints.a(nodeIds, constraint);
		}

		public virtual void MYPb([NotNull] System.Collections.Generic.IList<object> nodeIds, double b = 0)
		{
			if (b < 0)
			{
				throw new System.ArgumentException("Aspect ratio must be non-negative");
			}
			constraintsEmpty = false;
			AddShapeNodes(nodeIds);
			kVKC constraint = new kVKC.aVKw(2, b);
			constraints.a(nodeIds, constraint);
		}

		private void AddShapeNodes(System.Collections.Generic.IList<object> nodeIds)
		{
			// Created once and then reused, so node ids from repeated calls build up in the same
			// set.
			if (llgN == null)
			{
				llgN = new oqwb();
			}
			llgN.ro(nodeIds);
		}

		/// <summary>
		/// Drops all constraints in the <see cref="wlg2"/> instance.
		/// </summary>
		public virtual void rjb3()
		{
			constraintsEmpty = true;
			// A new store replaces the old one. llgN is left as it is, so recorded shape node ids
			// remain.
			constraints = new PVJv();
		}

		internal virtual bool guOg()
		{
			return constraintsEmpty;
		}

		/// <summary>
		/// Releases instance dependent data provider from the underlying graph.
		/// </summary>
		public virtual void TjeK()
		{
			if (graph != null)
			{
				IDataProvider provider = graph.ijb7(wl5v.Ol5x);
				// The provider is removed only if it returns this very instance, so a provider
				// that belongs to another factory stays registered.
				if (provider != null && (object) ((wlg2) provider.Get(graph)) == (object) this)
				{
					graph.Ijbk(wl5v.Ol5x);
				}
				// Clearing graph makes a second TjeK call skip the provider step.
				graph = null;
			}
			constraints = null;
			llgN = null;
		}

	}
}
