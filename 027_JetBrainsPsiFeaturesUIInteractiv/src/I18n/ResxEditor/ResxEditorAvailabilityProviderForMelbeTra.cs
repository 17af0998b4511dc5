/*
 * Registers a shell component that reports the resx editor as available, with no conditions.
 */
using JetBrains.Application;
using JetBrains.MelbeTra.I18n.Services.ResxEditor;

namespace JetBrains.PsiFeatures.UIInteractive.Features.I18n.ResxEditor
{
    [ShellComponent]
    public class ResxEditorAvailabilityProviderForMelbeTra : ResxEditorAvailabilityProvider
    {
        /// <summary>
        /// Returns the constant true, so the result never depends on any solution, project or file
        /// state.
        /// </summary>
        public override bool IsResxEditorAvailable() => true;
    }
}
