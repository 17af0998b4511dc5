/*
 * Supplies the brushes, code font settings and reload signal that the local history UI draws with,
 * and fires ReloadContents whenever the solution-bound setting that enables local history changes.
 * The constructor assigns only ReloadContents; the visual properties keep their default values
 * here and have protected setters that derived classes can use.
 */
using System.Windows;
using System.Windows.Media;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.DataContext;
using JetBrains.Threading;

namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory
{
  [SolutionComponent]
  public class LocalHistoryDisplay : ILocalHistoryDisplay
  {
    /// <summary>
    /// The lifetime, theme manager and fonts manager are kept in protected fields; of these, this
    /// class itself uses only the lifetime.
    /// </summary>
    protected readonly Lifetime myLifetime;
    protected readonly ThemeManager myThemeManager;
    protected readonly FontsManager myFontsManager;

    public LocalHistoryDisplay(Lifetime lifetime, ISolution solution, ISettingsStore store, ThemeManager themeManager, FontsManager fontsManager)
    {
      myLifetime = lifetime;
      myThemeManager = themeManager;
          myFontsManager = fontsManager;
          ReloadContents = new SimpleSignal(lifetime, "LocalHistoryManager.ReloadContents");

          IContextBoundSettingsStoreLive boundSettingsStore = store.BindToContextLive(
        lifetime, ContextRange.Smart(solution.ToDataContext()));
      // A live property bound to the solution's settings context, so toggling the setting reaches
      // the handler below.
      var isEnabled = boundSettingsStore.GetValueProperty(lifetime, (LocalHistorySettingsKey key) => key.LocalHistoryIsEnabled);
      isEnabled.Change.Advise(myLifetime, args =>
      {
        // Enabling and disabling both trigger a reload; only change events without a new value are
        // ignored.
        if (args.HasNew)
        {
          // The reload signal is fired asynchronously on the current dispatcher when that is
          // allowed, and synchronously otherwise.
          JetDispatcher.CurrentDispatcher.ExecuteAsyncIfAllowedOrSync(lifetime, asyncLifetime =>
          {
            ReloadContents.BeginFire(asyncLifetime, JetDispatcher.CurrentDispatcher);
          });
        }
      });
    }

    public virtual Brush WindowBackgroundBrush { get; protected set; }
    public virtual Brush PreviewBackgroundBrush { get; protected set; }

    public EitherFont DefaultCodeFont { get; protected set; }
    public FontFamily DefaultCodeFontFamily { get; protected set; }
    public double DefaultCodeFontSize { get; protected set; }
    public FontStyle DefaultCodeFontStyle { get; protected set; }
    public FontWeight DefaultCodeFontWeight { get; protected set; }
    public virtual Brush TextBrush { get; protected set; }
    public virtual Brush BorderBrush { get; protected set; }
    public virtual Brush SearchHighlightForegroundBrush { get; protected set; }
    public virtual Brush SearchHighlightBackgroundBrush { get; protected set; }
    public virtual Brush ControlBrush { get; protected set; }
    public Brush RemovedBackgroundBrush { get; protected set; }
    public Brush AddedBackgroundBrush { get; protected set; }

    public virtual ISimpleSignal ReloadContents { get; private set; }
  }
}
