using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Labeling
{
	/// <summary>
	/// Plain stand-in for the labelers' post-processing optimizer, an integer linear programming solver that
	/// improves a finished placement and that no file holds. It runs only when a labeler's ApplyPostprocessing is
	/// set, which nothing in the program does. It takes the settings that its callers (AbstractLabelingAlgorithm
	/// and ConflictGraphLabeler2, two versions of the call) give it, and Solve leaves the placement as the labeler
	/// chose it.
	/// </summary>
	public class LabelingSolver
	{
		private double effort, maxWeight, minWeight;
		private bool useProfit, useOverlapPenalty, trace, improveWithMixedIntegerIlp, useHeuristics, fastMode;
		private int maximumIlpOperationMembers, ilpOperationLimit, ilpIterationsPerMember;

		public virtual void SetEffort(double effort) { this.effort = effort; }

		public virtual void SetMaxWeight(double maxWeight) { this.maxWeight = maxWeight; }

		public virtual void SetMinWeight(double minWeight) { this.minWeight = minWeight; }

		public virtual void SetUseProfit(bool useProfit) { this.useProfit = useProfit; }

		public virtual void SetUseOverlapPenalty(bool useOverlapPenalty) { this.useOverlapPenalty = useOverlapPenalty; }

		public virtual void SetTrace(bool trace) { this.trace = trace; }

		public virtual void SetMaximumIlpOperationMembers(int members) { this.maximumIlpOperationMembers = members; }

		public virtual void SetIlpOperationLimit(int limit) { this.ilpOperationLimit = limit; }

		public virtual void SetIlpIterationsPerMember(int iterations) { this.ilpIterationsPerMember = iterations; }

		public virtual void SetImproveWithMixedIntegerIlp(bool improve) { this.improveWithMixedIntegerIlp = improve; }

		public virtual void SetUseHeuristics(bool useHeuristics) { this.useHeuristics = useHeuristics; }

		public virtual void SetFastMode(bool fastMode) { this.fastMode = fastMode; }

		public virtual void Solve(LayoutGraph graph, IDataAccessor selection)
		{
		}
	}
}
