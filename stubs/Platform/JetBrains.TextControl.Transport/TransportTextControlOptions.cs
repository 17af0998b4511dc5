// Stand-in for the platform's options of a text control that the IDE's side and the backend share: whether it is
// read-only and shows line numbers.
using JetBrains.DataFlow;

namespace JetBrains.TextControl.Transport
{
  public class TransportTextControlOptions
  {
    public IProperty<bool> ReadOnly { get; } = new Property<bool>("TransportTextControlOptions.ReadOnly", false);

    public IProperty<bool> LineNumbers { get; } = new Property<bool>("TransportTextControlOptions.LineNumbers", true);
  }
}
