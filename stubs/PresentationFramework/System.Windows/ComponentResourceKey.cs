// Stand-in for WPF's key of a resource by a type and an id (PresentationFramework; test-only WPF under Mono): two keys
// of the same type and id are the same key.
namespace System.Windows
{
  public class ComponentResourceKey : ResourceKey
  {
    private readonly Type myTypeInTargetAssembly;
    private readonly object myResourceId;

    public ComponentResourceKey(Type typeInTargetAssembly, object resourceId)
    {
      myTypeInTargetAssembly = typeInTargetAssembly;
      myResourceId = resourceId;
    }

    public override bool Equals(object o) =>
      o is ComponentResourceKey key && key.myTypeInTargetAssembly == myTypeInTargetAssembly && Equals(key.myResourceId, myResourceId);

    public override int GetHashCode() => (myTypeInTargetAssembly?.GetHashCode() ?? 0) ^ (myResourceId?.GetHashCode() ?? 0);
  }
}
