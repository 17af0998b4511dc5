/*
 * Carries a tooltip query to handlers: they read the location and supply content directly or as a
 * task, and setting either marks the query handled, which the hover mode checks before using it.
 */
using System.Threading.Tasks;

namespace zxGs
{
	public class Bgz3 : vx7n
	{
		private readonly zaldaNia.Geometry.PointD location;

		private object toolTip;

		private Task<object> toolTipTask;

		private bool handled;

		public Bgz3([Fxfb] ex9E context, zaldaNia.Geometry.PointD location)
			: base(context)
		{
			this.location = location;
		}

		public zaldaNia.Geometry.PointD SgzV()
		{
			return location;
		}

		[CanBeNull]
		public object ToolTip
		{
			get
			{
				return toolTip;
			}
			set
			{
				toolTip = value;
				handled = true;
			}
		}

		[CanBeNull]
		public Task<object> zgzB
		{
			get
			{
				return toolTipTask;
			}
			set
			{
				toolTipTask = value;
				handled = true;
			}
		}

		public bool vgzb()
		{
			return handled;
		}

		/// <summary>
		/// Overrides the flag that the setters raise, e.g. clearing it after content was set makes
		/// the content be ignored.
		/// </summary>
		public void GgzR(bool handled)
		{
			this.handled = handled;
		}
	}
}
