// Stand-in for the platform's mapping of extensions to the kinds of a project's files as the kinds define them: the
// stand-ins' kinds define no extensions, so what a derived mapping adds is all there is; Changed fires when it changes.
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;

namespace JetBrains.ProjectModel.Util
{
  public abstract class FileTypeDefinitionExtensionMapping : IProjectFileExtensions
  {
    protected FileTypeDefinitionExtensionMapping(Lifetime lifetime, IProjectFileTypes projectFileTypes)
    {
      Changed = new SimpleSignal(lifetime, GetType().Name + "::Changed");
    }

    public SimpleSignal Changed { get; }

    public virtual IEnumerable<ProjectFileType> GetFileTypes(string extension) => Enumerable.Empty<ProjectFileType>();

    public virtual IEnumerable<string> GetExtensions(ProjectFileType projectFileType) => Enumerable.Empty<string>();

    /// <summary>The first kind of the extension; the unknown kind when there is none.</summary>
    public ProjectFileType GetFileType(string extensionWithDot) => GetFileTypes(extensionWithDot).FirstOrDefault() ?? UnknownProjectFileType.Instance;
  }
}
