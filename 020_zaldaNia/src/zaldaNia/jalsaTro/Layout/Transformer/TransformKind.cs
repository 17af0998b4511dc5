namespace zaldaNia.jalsaTro.Layout.Transformer
{
	/// <summary>
	/// Kinds of graph transformations.
	/// </summary>
	public enum TransformKind : int
	{
		/// <summary>
		/// Uses int, unlike the sbyte enums elsewhere. The values are sequential and are not flags.
		/// </summary>
		MirrorXaxis = 0,
		MirrorYaxis = 1,
		Rotate = 2,
		Scale = 3,
		Translate = 4
	}
}
