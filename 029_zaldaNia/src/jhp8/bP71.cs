/*
 * Returns an ILabelCandidateDescriptor for a label and a layout parameter, or possibly null.
 */
namespace jhp8
{
	public interface bP71
	{
		[CanBeNull]
		ILabelCandidateDescriptor gY5H([Lh03] HhBW label, [Lh03] JhF0 layoutParameter);
	}
}
