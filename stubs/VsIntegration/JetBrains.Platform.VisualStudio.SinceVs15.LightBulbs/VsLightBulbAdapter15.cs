// Stand-in for the IDE integration's light bulb of a text control in Visual Studio's editor (Visual Studio 2017): the
// host asks it to show Visual Studio's light bulb of the text control's view with every category of actions, through
// the editor's light bulb broker; on the main thread.
using System;
using System.Threading.Tasks;
using JetBrains.Application.Components;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Util;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs15.LightBulbs
{
  public class VsLightBulbAdapter15
  {
    private readonly VsTextControlDevTenEnvoy myEnvoy;
    private readonly Lazy<Optional<ISuggestedActionCategoryRegistryService>> myCategoryRegistry;
    private readonly Lazy<Optional<ILightBulbBroker>> myLightBulbBroker;

    public VsLightBulbAdapter15(Lifetime lifetime, VsTextControlDevTenEnvoy envoy,
      Lazy<Optional<ISuggestedActionCategoryRegistryService>> suggestedActionCategoryRegistryService,
      Lazy<Optional<ILightBulbBroker>> lightBulbBroker, IThreading threading, ISettingsStore settingsStore, ILogger logger)
    {
      myEnvoy = envoy;
      myCategoryRegistry = suggestedActionCategoryRegistryService;
      myLightBulbBroker = lightBulbBroker;
      Threading = threading;
    }

    protected IThreading Threading { get; }

    /// <summary>The editor's light bulb broker; null when the editor has none.</summary>
    protected ILightBulbBroker VsLightBulbBroker => myLightBulbBroker.Value.CanBeNull;

    /// <summary>The host's call: the light bulb of the view with every category, expanded; null when none is made.</summary>
    public async Task<ILightBulbSession> ShowLightBulbAsync(Lifetime lifetime)
    {
      var registry = myCategoryRegistry.Value.CanBeNull;
      if (registry == null || VsLightBulbBroker == null)
        return null;
      var session = await TryCreateSessionAsync(lifetime, myEnvoy.VsTextView, registry.Any);
      session?.Expand();
      return session;
    }

    protected virtual async Task<ILightBulbSession> TryCreateSessionAsync(Lifetime lifetime, ITextView textView, ISuggestedActionCategorySet categories)
    {
      await Threading.Tasks.YieldToIfNeeded(lifetime, Scheduling.MainGuard);
      return VsLightBulbBroker.CreateSession(categories, textView);
    }
  }
}
