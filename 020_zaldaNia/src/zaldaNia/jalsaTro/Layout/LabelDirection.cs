/*
 * Enumerates label directions 0–3, with None as -1.
 */
namespace zaldaNia.jalsaTro.Layout{
	public enum LabelDirection:sbyte{
		Up=2,
		Down=0,
		Left=3,
		Right=1,
		None=-1
	}

}
