// Stand-in for the product's provider of entries of the inspect menu (the IDE's "inspect this", not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.InspectThis
{
  public interface IInspectThisProvider
  {
  }
}
