/*
 * Supplies a gutter margin component that is always applicable and whose enabled state tracks the
 * UseGutterMargin setting. The setting is read from the settings store, bound to the caller's
 * context range for the lifetime passed to IsEnabled.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.TextControl.GutterMargin;

namespace JetBrains.TestFramework.TextControl
{
  [ShellComponent]
  public class GutterMarginTestComponent : GutterMarginComponent
  {
    [NotNull]
    private readonly SettingsStore mySettingsStore;

    public GutterMarginTestComponent([NotNull] SettingsStore settingsStore, [NotNull] Lifetime lifetime)
      : base(lifetime)
    {
      mySettingsStore = settingsStore;
    }

    /// <summary>
    /// Applicability is unconditional, so only the setting read in IsEnabled gates the margin.
    /// </summary>
    public override bool IsApplicable() => true;

    public override IProperty<bool> IsEnabled(Lifetime lifetime, ContextRange contextRange)
    {
      var boundSettingsStore =
        mySettingsStore.BindToContextLive(lifetime, contextRange, BindToContextFlags.Normal);
      // The property is tied to the lifetime passed in.
      return boundSettingsStore.GetValueProperty<GutterMarginSettingsKey, bool>(lifetime, key => key.UseGutterMargin);
    }
  }
}
