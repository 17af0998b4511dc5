using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotTrace.Configuration2Xml.BuildScript
{
  /// <summary>
  /// The environment zone of Configuration2Xml: the launcher starts it, and the tool's parts load in it.
  /// </summary>
  public interface IConfiguration2XmlEnvironmentZone : IZone
  {
  }
}
