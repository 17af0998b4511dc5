/*
 * Records saved workspaces in an XML file when an output path is given. The constructor writes an
 * empty dotMemoryUnitOutput root at once. Each AddSavedWorkspace appends a Workspace element and
 * saves the whole document again, so the file is current after every call. With no path, no file
 * is created and adds do nothing.
 */
using System.Collections.Generic;
using System.Xml;
using JetBrains.Annotations;
using JetBrains.Lifetimes;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server
{
  [UsedImplicitly]
  class OutputReport : IOutputReport
  {
    private readonly FileSystemPath myOutputFilePath;
    private readonly XmlDocument myXmlDoc;
    private readonly XmlElement myRootNode;

    public OutputReport([CanBeNull] FileSystemPath outputFilePath, [NotNull] Lifetime lifetime)
    {
      myOutputFilePath = outputFilePath;

      if (outputFilePath != null)
      {
        myXmlDoc = new XmlDocument();
        myRootNode = myXmlDoc.CreateElement("dotMemoryUnitOutput");
        myXmlDoc.AppendChild(myRootNode);
        myXmlDoc.Save(outputFilePath.FullPath);
      }
    }

    public void AddSavedWorkspace(KeyValuePair<string, long> savedWorkspaceInfo)
    {
      if (myOutputFilePath == null)
        return;

      // For example, the pair ("ws1", 1024) becomes <Workspace Size="1024">ws1</Workspace>.
      var sizeAttribute = myXmlDoc.CreateAttribute("Size");
      sizeAttribute.Value = savedWorkspaceInfo.Value.ToString();

      var workspaceElement = myXmlDoc.CreateElement("Workspace");
      workspaceElement.Attributes.Append(sizeAttribute);
      workspaceElement.InnerText = savedWorkspaceInfo.Key;

      myRootNode.AppendChild(workspaceElement);
      myXmlDoc.Save(myOutputFilePath.FullPath);
    }
  }
}
