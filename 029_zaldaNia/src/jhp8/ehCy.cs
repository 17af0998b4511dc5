/*
 * Stripe element combining four interfaces and adding insets, an rhbh layout and a Vhe6 style.
 */
using zaldaNia.Geometry;
namespace jhp8
{
	public interface ehCy : hhES, mhE5, ghTs, ShB5
	{
		InsetsD Insets
		{
			get;
		}

		[Lh03]
		rhbh Layout
		{
			get;
		}

		[Lh03]
		Vhe6 Style
		{
			get;
		}
	}
}
