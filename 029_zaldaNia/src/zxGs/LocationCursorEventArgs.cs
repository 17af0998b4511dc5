using zaldaNia.Geometry;
namespace zxGs
{
	/// <summary>
	/// Event arguments that carry a world location and an optional cursor.
	/// </summary>
	public class LocationCursorEventArgs : vx7n
	{
		private readonly PointD location;
		/// <summary>
		/// False until a cursor is assigned or the flag is set directly.
		/// </summary>
		private bool cursorSet;
		private sxO6 cursor;
		/// <summary>
		/// Initializes a new instance of the <see cref="LocationCursorEventArgs" /> class. 
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="location">The world location.</param>
		public LocationCursorEventArgs([Fxfb] ex9E context, PointD location)
			: base(context)
		{
			this.location = location;
		}
		/// <summary>
		/// Gets the world location.
		/// </summary>
		/// <value>The world location.</value>
		public PointD Location
		{
			get
			{
				return location;
			}
		}
		/// <summary>
		/// Gets or sets whether a cursor for the event is set.
		/// </summary>
		/// <value><see langword="true" /> if a cursor is set; <see langword="false" />
		/// otherwise.</value>
		public bool CursorSet
		{
			get
			{
				return cursorSet;
			}
			set
			{
				cursorSet = value;
			}
		}

		/// <summary>
		/// Gets or sets the cursor.
		/// </summary>
		/// <value>The cursor.</value>
		/// <remarks>
		/// Setting the cursor also marks it as set.
		/// </remarks>
		[CanBeNull]
		public sxO6 Cursor
		{
			get
			{
				return cursor;
			}
			set
			{
				cursor = value;
				// Assigning null still marks the cursor as set, so handlers can state that no
				// cursor should be shown.
				cursorSet = true;
			}
		}
	}
}
