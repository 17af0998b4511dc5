// Stand-in for the platform's tracker of the keyboard focus, for diagnostics.
using JetBrains.DataFlow;

namespace JetBrains.Platform.Services.Visualizers.Focuses.DataFlow
{
  /// <summary>The tracker's switches and the focus it last saw; the tracking itself is the host's (its windows).</summary>
  public class TrackFocus
  {
    public IProperty<bool> IsEnabled { get; } = new Property<bool>("IsEnabled");

    public IProperty<bool> IsLoggingFullChain { get; } = new Property<bool>("IsLoggingFullChain");

    public IProperty<bool> IsLoggingAvalon { get; } = new Property<bool>("IsLoggingAvalon");

    public IProperty<bool> UseAutomationForAvalon { get; } = new Property<bool>("UseAutomationForAvalon");

    public IProperty<bool> IsLoggingStackTraces { get; } = new Property<bool>("IsLoggingStackTraces");

    public IProperty<FocusRecord> Focused { get; } = new Property<FocusRecord>("Focused");

    /// <summary>A focus that the tracker saw.</summary>
    public sealed class FocusRecord
    {
    }
  }
}
