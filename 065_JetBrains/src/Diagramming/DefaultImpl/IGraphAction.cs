/*
 * Declares an action with paired Do and Undo operations, neither taking nor returning anything.
 */
namespace JetBrains.Diagramming.DefaultImpl
{
  public interface IGraphAction
  {
    void Do();

    void Undo();
  }
}
