/*
 * Lists five transform kinds as an int enum, values 0 to 4.
 */
namespace zaldaNia.jalsaTro.Layout.Transformer
{
	public enum TransformKind : int
	{
		MirrorXaxis = 0,
		MirrorYaxis = 1,
		Rotate = 2,
		Scale = 3,
		Translate = 4
	}
}
