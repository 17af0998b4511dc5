using System;

namespace qAP9
{
	/// <summary>
	/// Enlarges all nodes that are smaller than a minimum size while the core layout runs.
	/// <para>
	/// After the core layout, the enlarged nodes get their original sizes back and keep the
	/// positions assigned by the core layout.
	/// </para>
	/// </summary>
	public class BlVz : nAvr
	{
		private double minWidth;
		private double minHeight;

		/// <summary>
		/// Initializes a new instance with the given minimum width and height.
		/// </summary>
		/// <param name="coreLayouter"> the core layouter to which to defer the core layout </param>
		/// <param name="a"> the minimum width </param>
		/// <param name="b"> the minimum height </param>
		public BlVz([CanBeNull] jAYF coreLayouter, double a, double b) : base(null)
		{
			minHeight = b;
			minWidth = a;

			fjMc = coreLayouter;
		}

		/// <summary>
		/// Initializes a new instance with default min width = 1
		/// and min height = 1.
		/// </summary>
		/// <param name="coreLayouter"> the core layouter to which to defer the core layout </param>
		public BlVz([CanBeNull] jAYF coreLayouter) : this(coreLayouter, 1.0, 1.0)
		{
		}

		public override void ApplyLayout([NotNull] LqyC graph)
		{
			NqCc sizes = graph.IjbT();
			Cqsf constraints = new Cqsf();

			gqJh it = graph.Vjbm();
			while (it.vj5N())
			{
				rAp6 node = it.qjnJ;
				Bhm5 size = graph.Hja9(node);

				if (size.Width < minWidth || size.Height < minHeight)
				{
					sizes.Set(node, size);
					graph.Mjem(node, Math.Max(minWidth, size.Width), Math.Max(minHeight, size.Height));
					constraints.Add(node);
				}
				it.fj57();
			}

			Yji9(graph);

			it = constraints.iqsw();
			while (it.vj5N())
			{
				rAp6 node = it.qjnJ;
				Bhm5 size = (Bhm5) sizes.Get(node);
				fhpl pos = graph.JjK9(node);

				graph.Mjem(node, size);
				graph.djKu(node, pos);
				it.fj57();
			}

			graph.Djb6(sizes);
		}
	}
}
