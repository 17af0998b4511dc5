/*
 * This shell component makes the standalone switching graphics provider produce
 * TestGraphicsProvider instances, built from the text control scheme manager.
 */
using JetBrains.Application;
using JetBrains.TextControl;
using JetBrains.TextControl.Graphics;
using JetBrains.TextControl.WinFormsImpl;

namespace JetBrains.TestFramework.TextControl
{
  [ShellComponent]
  internal class TestImplStandaloneTextControlSwitchingGraphicsProvider : StandaloneTextControlSwitchingGraphicsProvider
  {
    private readonly ITextControlSchemeManager myTextControlSchemeManager;

    public TestImplStandaloneTextControlSwitchingGraphicsProvider(ITextControlSchemeManager textControlSchemeManager)
    {
      myTextControlSchemeManager = textControlSchemeManager;
    }

    /// <summary>
    /// Each call builds a new provider that reads the scheme at that moment, so providers created
    /// later pick up scheme changes.
    /// </summary>
    public override IEditorGraphicsProvider CreateGraphicsProvider() => new TestGraphicsProvider(myTextControlSchemeManager);
  }
}
