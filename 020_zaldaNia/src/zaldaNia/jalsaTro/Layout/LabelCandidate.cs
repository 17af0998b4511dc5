/*
 * Holds one node label candidate: its model, its parameter, its node, and its area both as an
 * axis-aligned box and as an oriented rectangle. Only the parameter can change after construction.
 */
namespace zaldaNia.jalsaTro.Layout
{
	using zaldaNia.jalsaTro.Algorithms;
	using zaldaNia.jalsaTro.Algorithms.Geometry;

	public class LabelCandidate : INodeLabelLayout
	{
		/// <summary>
		/// The oriented box is built from the given rectangle.
		/// </summary>
		public LabelCandidate(INodeLabelModel model, object param, RectangleD box, Node node)
		{
			this.model = model;
			this.parameter = param;
			this.box = box;
			this.node = node;
			this.orientedBox = new OrientedRectangle(box);
		}

		/// <summary>
		/// The axis-aligned box is the oriented box's bounding box, so a rotated label gets its
		/// enclosing rectangle.
		/// </summary>
		public LabelCandidate(INodeLabelModel model, object param, OrientedRectangle orientedBox, Node node)
		{
			this.model = model;
			this.parameter = param;
			this.box = orientedBox.BoundingBox;
			this.orientedBox = orientedBox;
			this.node = node;
		}

		public virtual RectangleD Box
		{
			get
			{
				return box;
			}
		}

		public virtual OrientedRectangle OrientedBox
		{
			get
			{
				return orientedBox;
			}
		}

		public virtual INodeLabelModel LabelModel
		{
			get
			{
				return model;
			}
		}

		/// <summary>
		/// Returns the parameter given at construction; the setter replaces it.
		/// </summary>
		public virtual object UserData
		{
			get
			{
				return parameter;
			}
			set
			{
				parameter = value;
			}

		}

		public virtual Node Node
		{
			get
			{
				return node;
			}
		}

		private INodeLabelModel model;
		private object parameter;
		private RectangleD box;
		private Node node;
		private OrientedRectangle orientedBox;
	}
}
