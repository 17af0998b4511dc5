using JetBrains.TextControl;
using JetBrains.TextControl.Graphics;

namespace JetBrains.TestFramework.TextControl
{
  /// <summary>
  /// The editor graphics of tests: one surface for every control, drawn in the colour scheme that was
  /// in use when the graphics provider was made.
  /// </summary>
  public class TestEditorGraphics : IEditorGraphics
  {
    public TestEditorGraphics(ITextControlScheme scheme)
    {
      Scheme = scheme;
    }

    public ITextControlScheme Scheme { get; }
  }
}
