/*
 * Enumerates three vertical label positions as sbyte values.
 */
namespace zaldaNia.jalsaTro.Layout.Hierarchic{
	public enum LabelVerticalPosition:sbyte{
		Top=0x12,
		Center=0x42,
		Bottom=0x22
	}

}
