/*
 * Copies custom editor-to-extension mappings into the Visual Studio project file extension
 * mapping. The subscription is made in the constructor and lasts as long as the shell component's
 * lifetime.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.FileTypes;
using JetBrains.Platform.VisualStudio.Protocol.Frontend.IDE;

namespace JetBrains.Platform.VisualStudio.Backend.IDE
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class VsCustomProjectFileExtensionRegistrar
  {
    public VsCustomProjectFileExtensionRegistrar(Lifetime lifetime, [NotNull] ICustomEditorsToFileTypeConverter customExtensions,
      [NotNull] VsProjectFileExtensionMapping mapping)
    {
      customExtensions.CustomExtensionMapping.AdviseAddRemove(lifetime, (kind, k, v) =>
      {
        // Only additions are forwarded to RegisterCustomExtensions with their key and value;
        // removal events do nothing here.
        if (kind == AddRemove.Add)
          mapping.RegisterCustomExtensions(k, v);
      });
    }
  }
}
