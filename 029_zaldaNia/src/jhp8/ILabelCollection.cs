/*
 * Internal label store: adds, removes and creates labels, and changes a label's preferred size,
 * text, layout parameter, style or tag. CreateLabel takes all of these values at once.
 */
namespace jhp8
{
	internal interface ILabelCollection
	{
		void AddLabel([Lh03] HhBW label);

		void RemoveLabel([Lh03] HhBW label);

		[Lh03]
		HhBW CreateLabel([Lh03] JhF0 layoutParameter, [Lh03] xhEo style, [Lh03] string text, zaldaNia.Geometry.SizeD preferredSize, object tag);

		void SetPreferredSize([Lh03] HhBW label, zaldaNia.Geometry.SizeD preferredSize);

		void SetText([Lh03] HhBW label, [Lh03] string text);

		void SetLayoutParameter([Lh03] HhBW label, [Lh03] JhF0 layoutParameter);

		void SetStyle([Lh03] HhBW label, [Lh03] xhEo style);

		void SetTag([Lh03] HhBW label, [Lh03] object tag);
	}
}
