using zaldaNia;
using zaldaNia.Geometry;
using System.Security;
using System.Windows;
namespace zxGs
{
	/// <summary>
	/// Event arguments for a menu request at a location.
	/// </summary>
	public class MenuRequestEventArgs : vx7n
	{
		private readonly PointD location;
		/// <summary>
		/// False unless a handler sets it.
		/// </summary>
		private bool showMenu;
		private int triggerSource;
		/// <summary>
		/// Creates a new instance of the <see cref="MenuRequestEventArgs" /> class.
		/// </summary>
		/// <param name="location">The location of the menu request.</param>
		public MenuRequestEventArgs(PointD location)
			: this(SVoF.eV5E, location, 1)
		{
			this.location = location;
		}
		/// <summary>
		/// Creates a new instance of the <see cref="MenuRequestEventArgs"/> class.
		/// </summary>
		/// <param name="context">The current canvas context.</param>
		/// <param name="location">The location of the menu request.</param>
		/// <param name="triggerSource">The source that triggered the request.</param>
		public MenuRequestEventArgs([Fxfb] ex9E context, PointD location, int triggerSource = 1)
			: base(context)
		{
			this.location = location;
			// Fixed at construction, because the setter is private.
			TriggerSource = triggerSource;
		}
		/// <summary>
		/// Returns the location of the menu request.
		/// </summary>
		public PointD Location
		{
			get
			{
				return location;
			}
		}
		/// <summary>
		/// Gets or sets whether the menu should be shown.
		/// </summary>
		public bool ShowMenu
		{
			get
			{
				return showMenu;
			}
			set
			{
				showMenu = value;
			}
		}
		/// <summary>
		/// Gets the source that triggered the request.
		/// </summary>
		public int TriggerSource
		{
			get
			{
				return triggerSource;
			}
			private set
			{
				triggerSource = value;
			}
		}
	}
}
