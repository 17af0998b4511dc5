// Stand-in for the product's kinds of an inversion-of-control container's component (no kind is named by the callers).
namespace JetBrains.MelbeTra.Feature.Services.IoC
{
  public enum IoCType
  {
  }
}
