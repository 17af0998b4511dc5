/*
 * Shell component that exposes the application-wide Delay setting as an integer property for the
 * given lifetime; IsEnabled is false here and can be overridden by a subclass.
 */
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.Platform.VisualStudio.Protocol.Common
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class AlterSettings
  {
    public IProperty<int> Delay { get; }

    public virtual bool IsEnabled => false;

    public AlterSettings(ISettingsStore settingsStore, Lifetime lifetime)
    {
      // The binding and the property below both end with the passed lifetime.
      var settingsComponent = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);
      Delay = settingsComponent.GetValueProperty2(lifetime, AlterSettingsAccessor.Delay, ApartmentForNotifications.Mta());
    }
  }
}
