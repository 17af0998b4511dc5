namespace qAP9
{
	
	/// <summary>
	/// State of a solution, consisting of a primary cost and a secondary count. 
	/// </summary>
	internal class cq6o
	{
		
		private readonly double primaryCost;
		private readonly int secondaryCost;

		internal cq6o() : this(double.MaxValue, int.MaxValue)
		{
		}
		internal cq6o(double primary, int secondary)
		{
			primaryCost = primary;
			secondaryCost = secondary;
		}
		internal virtual double a()
		{
			return primaryCost;
		}
		internal virtual int b()
		{
			return secondaryCost;
		}
		/// <summary>
		/// Compares another state to this. 
		/// </summary>
		/// <param name="other">the state to compare with </param>
		/// <returns> true iff this is better than other. </returns>
		internal virtual bool a(cq6o other)
		{
			return primaryCost < other.primaryCost || primaryCost == other.primaryCost && secondaryCost < other.secondaryCost;
		}
		
		internal virtual bool c()
		{
			return primaryCost > 0 || secondaryCost > 0;
		}
	}
	
}
