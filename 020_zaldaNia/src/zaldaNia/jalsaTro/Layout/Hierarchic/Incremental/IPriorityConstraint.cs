/*
 * Declares a constraint handle whose only member is a readable and writable int Priority.
 */
using zaldaNia.jalsaTro.Algorithms;



namespace zaldaNia.jalsaTro.Layout.Hierarchic.Incremental
{
	public interface IPriorityConstraint
	{

		int Priority
		{
			get;
			set;
		}		
	}
}
