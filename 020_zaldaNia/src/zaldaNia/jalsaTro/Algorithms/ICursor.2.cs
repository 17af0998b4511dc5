/*
 * Declares a two-way iteration contract with a validity check, a current item, a size and
 * disposal.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  public interface ICursor
  {
    bool Ok { get; }

    void Next();

    void Reset();

    void Dispose();

    void MoveBack();

    object Current { get; }

    int Size { get; }
  }
}
