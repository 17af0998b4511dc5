// Stand-in for the platform's text control that had the keyboard last, per client of the IDE: one client here, the
// local one.
namespace JetBrains.TextControl
{
  public static class TextControlManagerPerClientEx
  {
    extension(ITextControlManager manager)
    {
      public PerClientTextControl LastFocusedTextControlPerClient => new PerClientTextControl(manager);
    }

    public sealed class PerClientTextControl
    {
      private readonly ITextControlManager myManager;

      public PerClientTextControl(ITextControlManager manager)
      {
        myManager = manager;
      }

      /// <summary>Null when none had the keyboard.</summary>
      public ITextControl ForCurrentClient() => myManager.LastFocusedTextControl.Value;
    }
  }
}
