/*
 * Wraps an hx42 session behind three forwarding calls; ESdd calls ySdJ after each move, hSd1 on
 * cancel and QSdk on finish.
 */
namespace zxGs
{
	using zaldaNia.Controls.Input;
	using zaldaNia.Geometry;
	using zaldaNia.Graph;
	using zaldaNia.Graph.GraphDecorations;
	using zaldaNia.Graph.Styles;

	public class QSdH
	{
		private readonly hx42 session;

		internal QSdH(hx42 session)
		{
			this.session = session;
		}

		public void ySdJ()
		{
			session.d();
		}

		public void hSd1()
		{
			session.e();
		}

		public void QSdk()
		{
			session.Fx4T();
		}
	}
}
