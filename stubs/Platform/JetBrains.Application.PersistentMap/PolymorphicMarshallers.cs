// Stand-in for the platform's registry of the marshallers of values stored in caches by their runtime type (the
// stand-in's caches store no values, so it holds none).
namespace JetBrains.Application.PersistentMap
{
  [ShellComponent]
  public class PolymorphicMarshallers
  {
  }
}
