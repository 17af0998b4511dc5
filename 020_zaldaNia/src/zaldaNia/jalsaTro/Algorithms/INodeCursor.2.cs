/*
 * Node cursor that can also step back to the previous node or jump to the last one.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  public interface INodeCursor : ICursor
  {
    Node Node { get; }

    void Previous();

    void MoveToLast();
  }
}
