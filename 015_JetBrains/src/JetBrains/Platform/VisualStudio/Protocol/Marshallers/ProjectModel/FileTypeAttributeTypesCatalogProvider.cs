/*
 * Supplies the Rd types catalog with a part filter that selects catalog entries carrying
 * ProjectFileTypeDefinitionAttribute. The component is created on demand as a thread-safe shell
 * component.
 */
using JetBrains.Application;
using JetBrains.Application.Catalogs.Filtering;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Marshallers.ProjectModel;

[ShellComponent(Instantiation.DemandAnyThreadSafe)]
public class FileTypeAttributeTypesCatalogProvider : Platform.RdFramework.RdVerification.IRdTypesCatalogProvider
{
  public IPartCatalogFilter Filter => CatalogAttributeFilter<ProjectFileTypeDefinitionAttribute>.Instance;
}
