// Stand-in for the language engine's consumer of a search's results: it makes an item of each result it keeps (null for
// one it drops).
namespace JetBrains.MelbeTra.Psi.Search
{
  public interface IFindResultConsumer<out TResult>
  {
    TResult Build(FindResult result);
  }
}
