/*
 * Returns the profit stored in the descriptor of a DescribedGroup or DescribedNode, and 0.0 for
 * any other item or when the descriptor is null.
 */
using AlgorithmCore;
using GraphCore;

namespace GraphLayout
{
	public class ProfitCalculator : ProfitCalculatorBase
	{
		public double GetProfit(LayoutItem inc)
		{
			if (inc is DescribedGroup)
			{
				DescribedGroup obstacle = (DescribedGroup)inc;
				ILabelCandidate descriptor = obstacle.Descriptor;
				if (descriptor != null)
				{
					return descriptor.Profit;
				}
			}
			else if (inc is DescribedNode)
			{
				DescribedNode obstacle2 = (DescribedNode)inc;
				ILabelCandidate descriptor2 = obstacle2.Descriptor;
				if (descriptor2 != null)
				{
					return descriptor2.Profit;
				}
			}
			return 0.0;
		}
	}
}
