namespace qAP9
{
	/// <summary>
	/// A layout stage that does nothing and wraps no algorithm.
	/// </summary>
	internal class EmptyLayoutStage : LAzs
	{
		/// <summary>
		/// Does nothing.
		/// </summary>
		public virtual void tjxX(QVAM context)
		{
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		public virtual void njxJ(QVAM context, IDataProvider hints)
		{
		}

		/// <summary>
		/// Returns the wrapped algorithm.
		/// </summary>
		/// <returns> always null </returns>
		public virtual jAYF bjxC()
		{
			return null;
		}
	}
}
