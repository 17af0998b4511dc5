/*
 * Declares six methods that each turn a non-null identifier into a non-null object; four take node
 * ids and two take item ids.
 */
namespace qAP9
{
  public interface IIncrementalHintsFactory
  {
    [NotNull]
    object xYm0([NotNull] object forNodeId);

    [NotNull]
    object JYm6([NotNull] object forItemId);

    [NotNull]
    object VYmv([NotNull] object forItemId);

    [NotNull]
    object uYmB([NotNull] object forNodeId);

    [NotNull]
    object NYmE([NotNull] object forNodeId);

    [NotNull]
    object iYme([NotNull] object forNodeId);
  }
}
