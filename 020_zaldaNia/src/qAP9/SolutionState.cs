namespace qAP9
{
	
	/// <summary>
	/// State of a solution, consisting of a primary cost and a secondary count. 
	/// </summary>
	internal class SolutionState
	{
		
		private readonly double primaryCost;
		private readonly int secondaryCost;

		internal SolutionState() : this(double.MaxValue, int.MaxValue)
		{
		}
		internal SolutionState(double primary, int secondary)
		{
			primaryCost = primary;
			secondaryCost = secondary;
		}
		internal virtual double PrimaryCost()
		{
			return primaryCost;
		}
		internal virtual int SecondaryCost()
		{
			return secondaryCost;
		}
		/// <summary>
		/// Compares another state to this. 
		/// </summary>
		/// <param name="other">the state to compare with </param>
		/// <returns> true iff this is better than other. </returns>
		internal virtual bool IsBetterThan(SolutionState other)
		{
			return primaryCost < other.primaryCost || primaryCost == other.primaryCost && secondaryCost < other.secondaryCost;
		}
		
		internal virtual bool HasCost()
		{
			return primaryCost > 0 || secondaryCost > 0;
		}
	}
	
}
