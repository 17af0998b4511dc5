/*
 * Exposes a marquee selection input mode's rectangle, path and flag to handlers, reading each live
 * from the mode instead of copying them.
 */
namespace zxGs
{
	public class wgzW : vx7n
	{
		private readonly zaldaNia.Controls.Input.MarqueeSelectionInputMode marqueeInputMode;

		public zaldaNia.Geometry.RectD Rectangle => marqueeInputMode.Rgts();

		[Fxfb]
		public dxfu Path => marqueeInputMode.Igth;

		public bool mgzc()
		{
			// True exactly when QguP returns false.
			return !marqueeInputMode.QguP();
		}

		internal wgzW([Fxfb] ex9E context, zaldaNia.Controls.Input.MarqueeSelectionInputMode marqueeInputMode)
			: base(context)
		{
			this.marqueeInputMode = marqueeInputMode;
		}
	}
}
