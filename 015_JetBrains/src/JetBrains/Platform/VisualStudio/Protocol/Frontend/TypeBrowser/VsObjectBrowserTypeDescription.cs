/*
 * Immutable description of an object browser entry: library name and version, namespace, type and
 * member names. All are set once in the constructor and never checked for null.
 */
using System;

namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.TypeBrowser
{
  public class VsObjectBrowserTypeDescription
  {
    public string LibName { get; }
    public Version LibVersion { get; }
    public string NamespaceName { get; }
    public string TypeName { get; }
    public string MemberName { get; }

    public VsObjectBrowserTypeDescription(string libName, Version libVersion, string namespaceName, string typeName, string memberName)
    {
      LibName = libName;
      LibVersion = libVersion;
      NamespaceName = namespaceName;
      TypeName = typeName;
      MemberName = memberName;
    }
  }
}
