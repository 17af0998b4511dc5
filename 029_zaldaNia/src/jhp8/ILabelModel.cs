/*
 * Computes label geometry from a layout parameter, creates default parameters, and provides a
 * lookup context.
 */
namespace jhp8
{
	public interface ILabelModel : ILookup
	{
		[Lh03]
		Rhby GetGeometry([Lh03] HhBW label, [Lh03] JhF0 layoutParameter);

		[Lh03]
		JhF0 CreateDefaultParameter();

		[Lh03]
		ILookup GetContext([Lh03] HhBW label, [Lh03] JhF0 layoutParameter);
	}
}
