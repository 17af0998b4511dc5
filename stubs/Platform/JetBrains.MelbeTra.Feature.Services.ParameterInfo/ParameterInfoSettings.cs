// Stand-in for the product's settings of how parameter info presents its candidates, which the candidates read.
namespace JetBrains.MelbeTra.Feature.Services.ParameterInfo
{
  public class ParameterInfoSettings
  {
  }
}
