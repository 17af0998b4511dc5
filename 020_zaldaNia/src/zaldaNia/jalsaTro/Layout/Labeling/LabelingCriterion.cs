/*
 * Names the labeling criteria, from Balanced (0) up to None (4).
 */
namespace zaldaNia.jalsaTro.Layout.Labeling {
		public enum LabelingCriterion : sbyte {
				Balanced = 0,
				NodeOverlap = 1,
				LabelOverlap = 2,
				EdgeOverlap = 3,
				None = 4,
		}
}
