// Stand-in for the product's zone of the code editing options pages.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Feature.Services.OptionPages
{
  public interface ICodeEditingOptionsPageImplZone : IZone
  {
  }
}
