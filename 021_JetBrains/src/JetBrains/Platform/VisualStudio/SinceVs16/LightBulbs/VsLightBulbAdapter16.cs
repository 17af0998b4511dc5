using JetBrains.Application.Components;
using JetBrains.Application.Parts;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using Microsoft.VisualStudio.Language.Intellisense;

namespace JetBrains.Platform.VisualStudio.SinceVs16.LightBulbs
{
  using System;
  using System.Threading.Tasks;
  using Annotations;
  using JetBrains.Lifetimes;
  using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
  using JetBrains.Util;
  using Microsoft.VisualStudio.Text.Editor;

  // MelbeTra disable EmptyNamespace

  [VsTextControlComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsLightBulbAdapter16 : SinceVs15.LightBulbs.VsLightBulbAdapter15
  {
    /// <summary>
    /// Adds no state of its own; all dependencies are passed on unchanged to the base adapter.
    /// </summary>
    public VsLightBulbAdapter16(
      Lifetime lifetime,
      [NotNull]
      VsTextControlDevTenEnvoy envoy,
      [NotNull]
      Lazy<Optional<ISuggestedActionCategoryRegistryService>> suggestedActionCategoryRegistryService,
      [NotNull]
      Lazy<Optional<ILightBulbBroker>> lightBulbBroker, 
      [NotNull]
      IThreading threading,
      [NotNull]
      ISettingsStore settingsStore,
      [NotNull]
      ILogger logger)
      : base(
        lifetime,
        envoy, 
        suggestedActionCategoryRegistryService,
        lightBulbBroker, 
        threading,
        settingsStore,
        logger)
    {
    }

    /// <param name="lifetime"> On termination lifetime sessions are should be completed if they were created </param>
    /// <param name="textView"> TextView that sessions are will be created for </param>
    /// <param name="categories"> Categories of intent actions </param>
    /// <returns> LightBulb session if TextVIew can have LightBulb indication and task was not canceled else null.</returns>
    protected override async Task<ILightBulbSession> TryCreateSessionAsync(Lifetime lifetime, ITextView textView, ISuggestedActionCategorySet categories)
    {
      // Brokers without the newer interface keep the base behaviour.
      var broker = VsLightBulbBroker as ILightBulbBroker2;
      if (broker == null)
        return await base.TryCreateSessionAsync(lifetime, textView, categories);

      // Returns null without switching threads when the broker refuses a session for this view and
      // these categories.
      if (!broker.CanCreateSession(categories, textView))
      {
        return null;
      }

      // Session creation happens on the main thread. If the lifetime ends while waiting, the await
      // ends the task before any session is made.
      await Threading.Tasks.YieldToIfNeeded(lifetime, Scheduling.MainGuard);
      return broker.CreateSession(categories, textView, categories);
    }
  }
}
