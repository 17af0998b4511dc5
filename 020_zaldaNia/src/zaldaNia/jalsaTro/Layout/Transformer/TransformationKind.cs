/*
 * Names five transformation kinds, stored as int rather than sbyte.
 */
namespace zaldaNia.jalsaTro.Layout.Transformer {
		public enum TransformationKind : int {
				MirrorXaxis = 0,
				MirrorYaxis = 1,
				Rotate = 2,
				Scale = 3,
				Translate = 4,
		}
}
