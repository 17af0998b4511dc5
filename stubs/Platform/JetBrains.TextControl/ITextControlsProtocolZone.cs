// Stand-in for the platform's zone of the text controls' protocol.
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.TextControl
{
  public interface ITextControlsProtocolZone : IZone
  {
  }
}
