/*
 * Five int-backed transform kinds: two mirrors, rotate, scale and translate.
 */
namespace zaldaNia.jalsaTro.Layout.Transformer
{
	public enum TransformType
	{
		MirrorXaxis,
		MirrorYaxis,
		Rotate,
		Scale,
		Translate
	}
}
