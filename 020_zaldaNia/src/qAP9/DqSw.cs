/*
 * Declares a public contract of three methods that each receive an edge layout with source and
 * target layouts and return a non-null result. The first method also takes a label size and a
 * parameter, the second a label layout, and the third label bounds.
 */
namespace qAP9
{
  public interface DqSw
  {
    [NotNull]
    nhmK HjEM([NotNull] Bhm5 labelSize, [NotNull] RAY7 edgeLayout, [NotNull] eAYX sourceLayout, [NotNull] eAYX targetLayout, [NotNull] object parameter);

    [NotNull]
    qqOh ejEi([NotNull] PAYe labelLayout, [NotNull] RAY7 edgeLayout, [NotNull] eAYX sourceLayout, [NotNull] eAYX targetLayout);

    [NotNull]
    object GjEb([NotNull] nhmK labelBounds, [NotNull] RAY7 edgeLayout, [NotNull] eAYX sourceLayout, [NotNull] eAYX targetLayout);
  }
}
