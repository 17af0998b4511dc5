// Stand-in for the code annotation of a method that passes a sequence through lazily.
namespace JetBrains.Annotations
{
  [System.AttributeUsage(System.AttributeTargets.Method)]
  public sealed class LinqTunnelAttribute : System.Attribute
  {
  }
}
