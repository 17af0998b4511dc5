using zaldaNia.Support.Annotations;

namespace zaldaNia.jalsaTro.UI.Model
{
	/// <summary>
	/// Provides a descriptor for a label placed with a given label model parameter.
	/// </summary>
	public interface ILabelCandidateProvider
	{
		/// <summary>
		/// Null means there is no descriptor for placing this label with that parameter.
		/// </summary>
		[CanBeNull]
		ILabelCandidateDescriptor GetDescriptor([NotNull] ILabel label, [NotNull] ILabelModelParameter parameter);
	}
}
