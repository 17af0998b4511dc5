// Stand-in for the product's nodes of a results tree that the user set aside (kept only here).
namespace JetBrains.MelbeTra.Feature.Services.Tree
{
  public interface IIgnoredNodes
  {
  }
}
