// Stand-in for the platform's collections of the handler of making files writable.
namespace JetBrains.ProjectModel.Model2.Transaction
{
  public static class EnsureWritableHandlerCollectionEx
  {
    public static EnsureWritableCollection CreateCollection(this IEnsureWritableHandler handler) =>
      handler is EnsureWritableHandler baseHandler ? new EnsureWritableCollection(baseHandler) : new EnsureWritableCollection();
  }
}
