/*
 * Renderer for ehCy stripes: the stripe's Style is a Vhe6, whose Renderer is this type, and both
 * methods take that stripe and style together.
 */
using System.Reflection;
namespace jhp8
{
	public interface Xhsl
	{
		/// <summary>
		/// The returned WhKi is the object that produces the WPF Visual for the stripe.
		/// </summary>
		[Lh03]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		WhKi GetVisualCreator([Lh03] ehCy stripe, [Lh03] Vhe6 style);

		[Lh03]
		[Obfuscation(StripAfterObfuscation = false, Exclude = true)]
		ghTs GetContext([Lh03] ehCy stripe, [Lh03] Vhe6 style);
	}
}
