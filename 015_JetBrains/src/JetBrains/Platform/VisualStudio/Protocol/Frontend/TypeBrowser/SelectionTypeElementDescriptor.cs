/*
 * Describes a type browser selection by assembly or project, file, namespace and type element, any
 * of which may be null. ToString builds a one-line summary from the entries Dump yields, so
 * subclasses extend the summary by overriding Dump.
 */
using System.Collections.Generic;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  public class SelectionTypeElementDescriptor
  {
    private readonly string myAssemblyOrProject;
    private readonly string myFile;
    private readonly string myNs;
    private readonly SelectionTypeElementData myTypeElement;

    public SelectionTypeElementDescriptor([CanBeNull] string assemblyOrProject, [CanBeNull] string file, [CanBeNull] string ns, [CanBeNull] SelectionTypeElementData typeElement)
    {
      myAssemblyOrProject = assemblyOrProject;
      myFile = file;
      myNs = ns;
      myTypeElement = typeElement;
    }

    [CanBeNull]
    public SelectionTypeElementData TypeElement => myTypeElement;

    [CanBeNull]
    public string Ns => myNs;

    [CanBeNull]
    public string AssemblyOrProject => myAssemblyOrProject;

    [CanBeNull]
    public string File => myFile;

    public override string ToString()
    {
      // The runtime type name is used, so a subclass prints its own name; for example, File "a.cs"
      // and Ns "N" give SelectionTypeElementDescriptor{File: a.cs, Ns: N}.
      var sb = new StringBuilder(GetType().Name).Append('{');
      var isFirst = true;
      foreach (var item in Dump())
      {
        // A separator goes before every entry except the first.
        if (isFirst) isFirst = false; else sb.Append(", ");
        sb.Append(item);
      }
      sb.Append('}');
      return sb.ToString();
    }

    public virtual IEnumerable<string> Dump()
    {
      // String parts are listed only when IsNotEmpty holds, and the type element only when it is
      // not null.
      if (AssemblyOrProject.IsNotEmpty())
        yield return "AssemblyOrProject: " + AssemblyOrProject;
      if (File.IsNotEmpty())
        yield return "File: " + File;
      if (Ns.IsNotEmpty())
        yield return "Ns: " + Ns;
      if (TypeElement != null)
        yield return $"TypeElement: {TypeElement}";
    }
  }
}
