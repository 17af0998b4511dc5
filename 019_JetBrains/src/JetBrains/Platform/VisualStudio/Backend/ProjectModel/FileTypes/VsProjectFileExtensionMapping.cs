/*
 * Layers extension-to-file-type associations over the base extension mapping, held in two mirrored
 * maps so lookups work in both directions. The constructor seeds them from editor-map entries that
 * name an extension and a known type. OverrideMapping swaps one extension's types, and lookups
 * return custom results ahead of base results.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Util;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.FileTypes
{
  [ShellComponent(InstantiationEx.LegacyDefault)]
  public class VsProjectFileExtensionMapping : FileTypeDefinitionExtensionMapping
  {
    private readonly OneToSetMap<string, ProjectFileType> myCustomExtensionsToTypes =
      new OneToSetMap<string, ProjectFileType>();

    private readonly OneToSetMap<ProjectFileType, string> myCustomTypesToExtensions =
      new OneToSetMap<ProjectFileType, string>();

    public VsProjectFileExtensionMapping(Lifetime lifetime, [NotNull] IProjectFileTypes projectFileTypes, StandardEditorsToFileTypeConverter standardConverters)
      : base(lifetime, projectFileTypes)
    {
      foreach (var (_, fileType, extension) in standardConverters.EditorsMap)
      {
        if (extension != null && !fileType.IsNullOrUnknown())
        {
           myCustomExtensionsToTypes.Add(extension, fileType);
           myCustomTypesToExtensions.Add(fileType, extension);
        }
      }
    }

    /// <summary>
    /// Gives extensionFrom every type each target currently resolves to, custom ones included, but
    /// adds no reverse entries; an empty array returns early without firing Changed.
    /// </summary>
    public void RegisterCustomExtensions(string extensionFrom, string[] extensionsTo)
    {
      if (extensionsTo.Length == 0)
        return;

      foreach (var extension in extensionsTo)
      {
        myCustomExtensionsToTypes.AddRange(extensionFrom, GetFileTypes(extension));
      }

      Changed.Fire();
    }

    public override IEnumerable<ProjectFileType> GetFileTypes(string extension)
    {
      return myCustomExtensionsToTypes[extension].Concat(base.GetFileTypes(extension));
    }

    public override IEnumerable<string> GetExtensions(ProjectFileType projectFileType)
    {
      return myCustomTypesToExtensions[projectFileType].Concat(base.GetExtensions(projectFileType));
    }
    
    /// <summary>
    /// Reverse entries are removed before the key, because the key's set is what identifies them.
    /// </summary>
    private void ClearMapping(string extensionWithDot)
    {
      foreach (var projectFileType in myCustomExtensionsToTypes[extensionWithDot])
      {
        myCustomTypesToExtensions.Remove(projectFileType, extensionWithDot);
      }

      myCustomExtensionsToTypes.RemoveKey(extensionWithDot);
    }

    private void AddMapping(string extensionWithDot, ProjectFileType newProjectFileType)
    {
      myCustomExtensionsToTypes.Add(extensionWithDot, newProjectFileType);
      myCustomTypesToExtensions.Add(newProjectFileType, extensionWithDot);
    }
    
    /// <summary>
    /// Fires no Changed event itself; the shown caller fires it afterwards under a read lock.
    /// Example: overriding ".foo" with one type drops any earlier ".foo" types from both maps
    /// first.
    /// </summary>
    internal void OverrideMapping(string extensionWithDot, ProjectFileType newProjectFileType)
    {
      ClearMapping(extensionWithDot);
      AddMapping(extensionWithDot, newProjectFileType);
    }
    
  }
}
