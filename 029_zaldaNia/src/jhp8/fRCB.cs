/*
 * Internal interface holding a settable Kh8a EdgeStyle and six parameterless methods, four
 * returning VhLs and two returning xhEo.
 */
namespace jhp8
{
	internal interface fRCB
	{
		Kh8a EdgeStyle
		{
			get;
			set;
		}

		[Lh03]
		VhLs a();

		[Lh03]
		VhLs b();

		[Lh03]
		VhLs c();

		[Lh03]
		VhLs d();

		[Lh03]
		xhEo e();

		[Lh03]
		xhEo f();
	}
}
