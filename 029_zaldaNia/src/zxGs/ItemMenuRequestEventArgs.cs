using System.Windows;
using zaldaNia.Geometry;
namespace zxGs
{
	/// <summary>
	/// Menu request event arguments that also carry the item for which the menu is requested.
	/// </summary>
	public class ItemMenuRequestEventArgs<TItem> : MenuRequestEventArgs
	{
		private TItem item;
		/// <summary>
		/// Creates a new instance of the <see cref="ItemMenuRequestEventArgs{TItem}" /> class.
		/// </summary>
		/// <param name="item">The current item.</param>
		/// <param name="context">The current canvas context.</param>
		/// <param name="location">The location of the menu request.</param>
		/// <param name="triggerSource">The source that triggered the request.</param>
		public ItemMenuRequestEventArgs([Fxfb] TItem item, [Fxfb] ex9E context, PointD location, int triggerSource = 1)
			: base(context, location, triggerSource)
		{
			// Set only through the constructor; the private setter keeps the item fixed
			// afterwards.
			Item = item;
		}
		/// <summary>
		/// Returns the item for which the menu is requested.
		/// </summary>
		[Fxfb]
		public TItem Item
		{
			get
			{
				return item;
			}
			private set
			{
				item = value;
			}
		}
	}
	
}
