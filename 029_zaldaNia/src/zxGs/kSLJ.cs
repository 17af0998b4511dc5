/*
 * Describes an orthogonal snap line that also remembers which node produced it, exposed through
 * bSLk. The two constructors differ only in whether a from-to extent is passed to the base.
 */
namespace zxGs
{
	using System.Windows;
	using zaldaNia.Controls.Input;
	using zaldaNia.Geometry;
	using zaldaNia.Graph;

	public class kSLJ : zaldaNia.Controls.Input.OrthogonalSnapLine
	{
		/// <summary>
		/// Set once by either constructor; the class only exposes it.
		/// </summary>
		private readonly zaldaNia.Graph.INode node;

		public kSLJ([Fxfb] zaldaNia.Graph.INode node, eVO7 orientation, fV7G snapType, [Fxfb] System.Windows.ResourceKey resourceKey, zaldaNia.Geometry.PointD coordinates, [CanBeNull] object tag, double weight) : base(orientation, snapType, resourceKey, coordinates, tag, weight)
		{
			this.node = node;
		}

		public kSLJ([Fxfb] zaldaNia.Graph.INode node, eVO7 orientation, fV7G snapType, [Fxfb] System.Windows.ResourceKey resourceKey, zaldaNia.Geometry.PointD coordinates, double from, double to, [CanBeNull] object tag, double weight) : base(orientation, snapType, resourceKey, coordinates, from, to, tag, weight)
		{
			this.node = node;
		}

		[Fxfb]
		public zaldaNia.Graph.INode bSLk
		{
			get
			{
				return node;
			}
		}
	}
}
