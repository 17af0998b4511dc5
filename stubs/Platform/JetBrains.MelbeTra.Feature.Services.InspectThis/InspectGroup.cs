// Stand-in for the product's groups of the inspect menu's entries.
namespace JetBrains.MelbeTra.Feature.Services.InspectThis
{
  public enum InspectGroup
  {
    Other
  }
}
