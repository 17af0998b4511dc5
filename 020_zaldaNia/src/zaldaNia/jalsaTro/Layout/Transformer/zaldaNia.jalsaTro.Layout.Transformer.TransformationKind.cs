/*
 * Five int-backed transformation kinds: two mirrors, rotate, scale and translate.
 */
namespace zaldaNia.jalsaTro.Layout.Transformer
{
	public enum TransformationKind
	{
		MirrorXaxis,
		MirrorYaxis,
		Rotate,
		Scale,
		Translate
	}
}
