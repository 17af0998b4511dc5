// Stand-in for the product's zone of code editing features (typing assists, completion, navigation in the editor).
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.MelbeTra.Feature.Services
{
  public interface ICodeEditingZone : IZone
  {
  }
}
