// Stand-in for the IDE integration's editor of Visual Studio's settings for Visual Studio 2010-2017 (a base layer, not
// rebuilt): a property of a collection read from and written to Visual Studio's settings store (its settings manager).
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Platform.VisualStudio.SinceVs10.Interop.Declarations;
using JetBrains.VsIntegration.Util;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.Platform.VisualStudio.SinceVs10.Shell
{
  [ShellComponent]
  public class VsSettingsEditor
  {
    private readonly ILazy<RawVsServiceProvider> myServiceProvider;

    public VsSettingsEditor(ILazy<RawVsServiceProvider> serviceProvider) => myServiceProvider = serviceProvider;

    private IVsSettingsManager SettingsManager => (IVsSettingsManager) myServiceProvider.Value.Value.GetService(typeof(SVsSettingsManager));

    /// <summary>The property's value; the default when the store, the collection or the property isn't there.</summary>
    public int GetIntProperty(VsSettingsScope scope, string collectionPath, string propertyName, int defaultValue) =>
      SettingsManager is { } manager && manager.GetReadOnlySettingsStore((uint) scope, out var store) == 0 && store != null &&
      store.GetIntOrDefault(collectionPath, propertyName, defaultValue, out var value) == 0
        ? value
        : defaultValue;

    /// <summary>Writes the property; whether Visual Studio took it.</summary>
    public bool TrySetProperty(VsSettingsScope scope, string collectionPath, string propertyName, int value) =>
      SettingsManager is { } manager && manager.GetWritableSettingsStore((uint) scope, out var store) == 0 && store != null &&
      store.SetInt(collectionPath, propertyName, value) == 0;
  }
}
