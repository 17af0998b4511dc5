/*
 * Five int-backed transform kinds: the two mirrors first, Translate last at 4.
 */
namespace zaldaNia.jalsaTro.Layout.Transformer
{
	public enum AffineTransformKind
	{
		MirrorXaxis = 0,
		MirrorYaxis = 1,
		Rotate = 2,
		Scale = 3,
		Translate = 4,
	}
}
