namespace qAP9
{

	/// <summary>
	/// Base implementation of <see cref="CAY2"/> that stores the bounds and the owner of an item.
	/// </summary>
	/// <seealso cref="CAY2"/>
	public class aAYv : CAY2
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="aAYv"/> without bounds.
		/// </summary>
		public aAYv()
		{
		}

		private nhmK bounds;
		private object owner;

		/// <summary>
		/// Returns size and location of this item.
		/// </summary>
		/// <returns>
		/// The bounds assigned to this item.
		/// </returns>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual nhmK Yje0()
		{
			return bounds;
		}

		/// <summary>
		/// Sets the new size and location of this item on the canvas.
		/// </summary>
		/// <param name="bounds">The new bounds</param>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void aje6(nhmK bounds)
		{
			this.bounds = bounds;
		}

		/// <summary>
		/// Returns the bounding rectangle of the bounds of this item.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual vAxE sjev()
		{
			return bounds.Oje4;
		}

		/// <summary>
		/// Sets the new size and location of this item on the canvas.
		/// </summary>
		/// <param name="rect">The new bounds</param>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual void vjeB(vAxE rect)
		{
			bounds = new nhmK(rect);
		}

		/// <seealso cref="CAY2.oje2()"/>
		[System.Runtime.CompilerServices.SpecialName]
		public virtual object oje2()
		{
			return owner;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void Mjee(object owner)
		{
			this.owner = owner;
		}
	}
}
