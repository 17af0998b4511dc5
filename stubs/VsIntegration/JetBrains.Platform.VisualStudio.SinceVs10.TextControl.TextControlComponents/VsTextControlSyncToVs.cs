// Stand-in for the IDE integration's synchronization of a text control's state (caret, selection, scrolling) to its view
// in Visual Studio's editor: the host's synchronization is not rebuilt; each request made while the text control lives
// is told through a signal.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl.TextControlComponents
{
  [VsTextControlComponent]
  public class VsTextControlSyncToVs
  {
    private readonly Lifetime myLifetime;

    public VsTextControlSyncToVs(Lifetime lifetime)
    {
      myLifetime = lifetime;
    }

    public ISimpleSignal SyncRequested { get; } = new SimpleSignal("SyncRequested");

    /// <summary>Asks for a synchronization unless the text control is gone.</summary>
    public void RequestSyncIfAliveGuarded()
    {
      if (myLifetime.IsAlive)
        SyncRequested.Fire();
    }
  }
}
