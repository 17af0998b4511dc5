namespace qAP9
{

	/// <summary>
	/// Default implementation of <see cref="gAYd"/>.
	/// </summary>
	/// <seealso cref="gAYd"/>
	internal class IAYk : aAYv, gAYd, CAY2
	{

		private uq4l style;

		public IAYk()
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual uq4l HjeE()
		{
			return style;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public virtual void a(uq4l style)
		{
			this.style = style;
		}
	}
}
