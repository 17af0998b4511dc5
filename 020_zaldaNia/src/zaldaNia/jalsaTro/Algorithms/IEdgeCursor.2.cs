/*
 * Edge cursor that can also step back to the previous edge or jump to the last one.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  public interface IEdgeCursor : ICursor
  {
    Edge Edge { get; }

    void Previous();

    void MoveToLast();
  }
}
