/*
 * A label descriptor usable as a node label layout, holding a node label model that can be
 * reassigned.
 */
namespace zaldaNia.jalsaTro.Layout
{
	public class LabelModelHolder : LabelDescriptor, INodeLabelLayout
	{
		private INodeLabelModel labelModel;
		
		public virtual INodeLabelModel LabelModel
		{
			get
			{
				return labelModel;
			}
			set
			{
				labelModel = value;
			}
		}

		public LabelModelHolder()
		{
		}
	}
}
