/*
 * Declares a public interface with one method that takes a graph, a group node and its children
 * and returns a non-null DqDb.
 */
namespace qAP9
{
  public interface Hlxf
  {
    [NotNull]
    qAP9.DqDb mjMG([NotNull] LqyC graph, [NotNull] rAp6 groupNode, [NotNull] qAP9.Cqsf children);
  }
}
