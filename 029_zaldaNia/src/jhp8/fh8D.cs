/*
 * Edge renderer: every method takes the same Thdi edge and Kh8a style pair and returns a separate
 * helper, so a caller asks for each concern on its own, such as the path geometry, the visual, the
 * bounds, visibility, hit testing, marquee testing or the context.
 */
namespace jhp8
{
	public interface fh8D
	{
		/// <summary>
		/// The ahII returned here answers iYME queries by ratio or by segment and ratio, and gives
		/// an int count from dYMe.
		/// </summary>
		[Lh03]
		ahII qYMl([Lh03] Thdi edge, [Lh03] Kh8a style);

		/// <summary>
		/// The returned WhKi is the object that creates or updates the WPF Visual for this edge.
		/// </summary>
		[Lh03]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		WhKi GetVisualCreator([Lh03] Thdi edge, [Lh03] Kh8a style);

		[Lh03]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		ehtd GetBoundsProvider([Lh03] Thdi edge, [Lh03] Kh8a style);

		[Lh03]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		TR7Q GetVisibilityTestable([Lh03] Thdi edge, [Lh03] Kh8a style);

		[Lh03]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		LhtK GetHitTestable([Lh03] Thdi edge, [Lh03] Kh8a style);

		[Lh03]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		Jh88 GetMarqueeTestable([Lh03] Thdi edge, [Lh03] Kh8a style);

		[Lh03]
		[System.Reflection.Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		ghTs GetContext([Lh03] Thdi edge, [Lh03] Kh8a style);
	}
}
