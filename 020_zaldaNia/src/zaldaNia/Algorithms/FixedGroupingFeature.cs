/*
 * Switches the organic layout from ordinary grouping to fixed-group handling. Configure disables
 * GroupingFeature and installs a FixedGroupHandler. It registers one FixedGroupingStage for
 * preparation and a CleanupStage that wraps the same instance, so the forces and node map built in
 * preparation are released at cleanup.
 */
namespace zaldaNia.Algorithms
{
    internal class FixedGroupingFeature : LayoutFeature
    {
        public override void Configure(OrganicLayoutCore core)
        {
            base.Configure(core);
            this.DisableFeature(core, typeof(GroupingFeature));
            core.SetGroupHandler(new FixedGroupHandler());
            FixedGroupingStage stage = new FixedGroupingStage(core);
            core.AddPreparationStage(stage);
            core.AddCleanupStage(new FixedGroupingFeature.CleanupStage(stage));
        }

        public FixedGroupingFeature()
        {
        }

        /// <summary>
        /// Boolean node key that marks which group nodes are fixed; when no provider is registered
        /// for it, every group node counts as fixed.
        /// </summary>
        public static readonly DataKey<bool> FIXED_GROUP_NODE_DP_KEY = new DataKey<bool>(typeof(FixedGroupingFeature), "FixedGroupingFeature", "FixedGroupNodeDpKey");

        private sealed class CleanupStage : ILayoutStage
        {
            private readonly FixedGroupingStage stage;

            public CleanupStage(FixedGroupingStage stage)
            {
                this.stage = stage;
            }

            public void Execute(OrganicLayouter layouter, LayoutContext context)
            {
                this.stage.Cleanup(context);
            }
        }
    }
}
