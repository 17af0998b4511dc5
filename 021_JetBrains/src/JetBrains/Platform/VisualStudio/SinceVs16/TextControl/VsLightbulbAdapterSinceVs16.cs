/*
 * Creates lightbulb sessions only for suggested action categories that have providers, when Visual
 * Studio's broker implements ILightBulbBroker2; otherwise it uses the base adapter's session
 * creation. The constructor only forwards its dependencies to the base.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Platform.VisualStudio.SinceVs10.TextControl;
using JetBrains.Platform.VisualStudio.SinceVs14.TextControl;
using JetBrains.Util;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text.Editor;

namespace JetBrains.Platform.VisualStudio.SinceVs16.TextControl
{
  [ShellComponent]
  public class VsLightbulbAdapterSinceVs16 : VsLightbulbAdapter
  {
    public VsLightbulbAdapterSinceVs16([NotNull] SinceVs10.TextControl.VsTextControlCreatorDevTen.TmpTextControlBackendFrontendMapping tmpTextControlBackendFrontendMapping,
      [NotNull] Lazy<Optional<ISuggestedActionCategoryRegistryService>> suggestedActionCategoryRegistryService,
      [NotNull] Lazy<Optional<ILightBulbBroker>> lightBulbBroker,
      [NotNull] ILogger logger)
        : base(tmpTextControlBackendFrontendMapping, suggestedActionCategoryRegistryService, lightBulbBroker, logger)
    {
    }

    protected override async Task<ILightBulbSession> TryCreateSessionAsync(ITextView textView, ISuggestedActionCategorySet categories, CancellationToken cancellationToken)
    {
      // When the broker implements ILightBulbBroker2, this branch decides alone: any refusal
      // returns null rather than falling back to the base method.
      var broker2 = VsLightBulbBroker as ILightBulbBroker2;
      if (broker2 != null)
      {
        if (broker2.CanCreateSession(categories, textView))
        {
          // Restrict categories to ones that have providers.
          var filteredCategories = await broker2.GetSuggestedActionCategoriesAsync(categories, textView, cancellationToken);
          // For example, with two requested categories of which only one has providers, the
          // filtered set holds that one and a session is created with both sets; with neither
          // having providers, the set is empty and null is returned.
          if (filteredCategories.Any())
            return broker2.CreateSession(categories, textView, filteredCategories);
        }

        return null;
      }

      return await base.TryCreateSessionAsync(textView, categories, cancellationToken);
    }
  }
}
