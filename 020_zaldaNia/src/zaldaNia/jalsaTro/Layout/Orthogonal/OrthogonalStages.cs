// PLAIN STAND-INS for the stages of the orthogonal layout engine (see LayoutPipeline, the engine's stand-in): no file
// of the program holds them; they keep the settings OrthogonalLayouter gives them, and the pipeline does not run them.
using zaldaNia.jalsaTro.Algorithms;

namespace zaldaNia.jalsaTro.Layout.Orthogonal
{
	/// <summary>
	/// Declares no members and implements none of the stage interfaces, so it cannot fill any of
	/// the stage slots the other classes fill.
	/// </summary>
	public class DefaultCompactionRules
	{
	}

	/// <summary>
	/// Fills a routing slot and keeps the incremental edge and node maps it is handed as
	/// references, not copies.
	/// </summary>
	public class SketchRouter : IRoutingStage
	{
		private IEdgeMap incrementalEdges;
		private INodeMap incrementalNodes;
		private bool uniformNodes;

		/// <summary>
		/// Accepts null. Each call replaces the map set before.
		/// </summary>
		public virtual void SetIncrementalEdges(IEdgeMap value)
		{
			this.incrementalEdges = value;
		}

		public virtual void SetIncrementalNodes(INodeMap value)
		{
			this.incrementalNodes = value;
		}

		public virtual void SetUniformNodes(bool value)
		{
			this.uniformNodes = value;
		}
	}

	/// <summary>
	/// The second routing stage. Its five settings are independent, and each setter simply
	/// overwrites its own field.
	/// </summary>
	public class ModularRouter : IRoutingStage
	{
		private int iterationLimit;
		private bool fixedFaces;
		private bool randomization;
		private bool crossingPostprocessing;
		private bool faceMaximization;

		/// <summary>
		/// No range check: zero or negative limits are stored as given.
		/// </summary>
		public virtual void SetIterationLimit(int value)
		{
			this.iterationLimit = value;
		}

		public virtual void SetFixedFaces(bool value)
		{
			this.fixedFaces = value;
		}

		public virtual void SetRandomization(bool value)
		{
			this.randomization = value;
		}

		public virtual void SetCrossingPostprocessing(bool value)
		{
			this.crossingPostprocessing = value;
		}

		public virtual void SetFaceMaximization(bool value)
		{
			this.faceMaximization = value;
		}
	}

	/// <summary>
	/// Shares the bend-stage role and its single flag with BendOptimizer, so either class is set up
	/// the same way.
	/// </summary>
	public class PerceivedBendOptimizer : IBendStage
	{
		private bool optimizePerceivedBends;

		public virtual void SetOptimizePerceivedBends(bool value)
		{
			this.optimizePerceivedBends = value;
		}
	}

	public class BendOptimizer : IBendStage
	{
		private bool optimizePerceivedBends;

		public virtual void SetOptimizePerceivedBends(bool value)
		{
			this.optimizePerceivedBends = value;
		}
	}

	/// <summary>
	/// A third bend stage. It is configured with an incremental edge map instead of a flag.
	/// </summary>
	public class SketchBendOptimizer : IBendStage
	{
		private IEdgeMap incrementalEdges;

		public virtual void SetIncrementalEdges(IEdgeMap value)
		{
			this.incrementalEdges = value;
		}
	}

	public class PlacementStage : IGridStage
	{
		/// <summary>Key of the spacing provider the layouter registers for the placement.</summary>
		public static readonly object SpacingDpKey = "y.layout.orthogonal.PlacementStage.SPACING_DPKEY";

		private bool bendCostEnabled;
		/// <summary>
		/// The three int settings take any value without validation. The last call wins.
		/// </summary>
		private int nodeModel;
		private int portMode;
		private int compactionMode;

		public virtual void SetBendCostEnabled(bool value)
		{
			this.bendCostEnabled = value;
		}

		public virtual void SetNodeModel(int value)
		{
			this.nodeModel = value;
		}

		public virtual void SetPortMode(int value)
		{
			this.portMode = value;
		}

		public virtual void SetCompactionMode(int value)
		{
			this.compactionMode = value;
		}
	}

	/// <summary>
	/// An alternative grid stage to FixedPlacement. It differs only in its extra alignment setting.
	/// </summary>
	public class BoxPlacement : IGridStage
	{
		private int placementMode;
		private int compactionMode;
		private int alignment;

		public virtual void SetPlacementMode(int value)
		{
			this.placementMode = value;
		}

		public virtual void SetCompactionMode(int value)
		{
			this.compactionMode = value;
		}

		public virtual void SetAlignment(int value)
		{
			this.alignment = value;
		}
	}

	public class FixedPlacement : IGridStage
	{
		private int placementMode;
		private int compactionMode;

		public virtual void SetPlacementMode(int value)
		{
			this.placementMode = value;
		}

		public virtual void SetCompactionMode(int value)
		{
			this.compactionMode = value;
		}
	}

	/// <summary>
	/// Fills the post-stage slot, as FixedMixedPlacement does. Each takes one int setting of its
	/// own.
	/// </summary>
	public class MixedPlacement : IPostStage
	{
		private int mixedMode;

		public virtual void SetMixedMode(int value)
		{
			this.mixedMode = value;
		}
	}

	public class FixedMixedPlacement : IPostStage
	{
		private int portMode;

		public virtual void SetPortMode(int value)
		{
			this.portMode = value;
		}
	}
}
