namespace zaldaNia.jalsaTro.Layout.Transformer {
	/// <summary>
	/// Represents the type of transformation.
	/// </summary>
	public enum TransformKind {
		/// <summary>
		/// Mirror on x-axis.
		/// </summary>
		MirrorXaxis = 0x0,

		/// <summary>
		/// Mirror on y-axis.
		/// </summary>
		MirrorYaxis = 0x1,

		/// <summary>
		/// Rotate.
		/// </summary>
		Rotate = 0x2,

		/// <summary>
		/// Scale.
		/// </summary>
		Scale = 0x3,

		/// <summary>
		/// Translate.
		/// </summary>
		Translate = 0x4
	}
}
