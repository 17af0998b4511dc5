// Stand-in for the product's description of a type registered as a component of an inversion-of-control container.
namespace JetBrains.MelbeTra.Feature.Services.IoC
{
  public interface IComponentDescription
  {
    IoCType Type { get; }
  }
}
