// Stand-in for the report builders of a workspace that runs in this process: the snapshot's coverage, by assembly,
// namespace, type and member, with the covered and total statements of each, written as XML (the detailed one has
// each member's statements too, the one for NDepend its own element names), JSON or an HTML table.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using JetBrains.dotCover.Workspace.Contract.Infrastructure;
using JetBrains.dotCover.Workspace.Contract.Reporting;

namespace JetBrains.dotCover.Workspace.Local
{
  public sealed class SnapshotReportBuilder : IXmlReportBuilder, IDetailedXmlReportBuilder, INDependReportBuilder, IJsonReportBuilder, IHtmlReportBuilder
  {
    private readonly CoverageSnapshot mySnapshot;
    private readonly WorkspaceProgressTracker myProgressTracker;

    public SnapshotReportBuilder(CoverageSnapshot snapshot, WorkspaceProgressTracker progressTracker)
    {
      mySnapshot = snapshot;
      myProgressTracker = progressTracker;
    }

    /// <summary>A level of the report: its kind, its name, its statements and the levels below it.</summary>
    private sealed class Node
    {
      public string Kind, Name;
      public int Covered, Total;
      public CoveredMember Member;
      public List<Node> Children = new List<Node>();

      public int Percent => Total == 0 ? 0 : Covered * 100 / Total;
    }

    private Node BuildTree()
    {
      Node Level(string kind, string name, IEnumerable<Node> children)
      {
        var node = new Node {Kind = kind, Name = name, Children = children.ToList()};
        node.Covered = node.Children.Sum(child => child.Covered);
        node.Total = node.Children.Sum(child => child.Total);
        return node;
      }

      return Level("Root", "", mySnapshot.Members.GroupBy(m => m.Assembly).Select(assembly =>
        Level("Assembly", assembly.Key, assembly.GroupBy(m => m.Namespace).Select(ns =>
          Level("Namespace", ns.Key, ns.GroupBy(m => m.Type).Select(type =>
            Level("Type", type.Key, type.Select(member => new Node
            {
              Kind = "Member", Name = member.Member, Member = member, Covered = member.CoveredStatements, Total = member.Statements.Length
            }))))))));
    }

    private void Write(string fileName, ProgressId progressId, Func<Node, string> format)
    {
      var progress = myProgressTracker.GetIndicator(progressId);
      progress.Start(1);
      File.WriteAllText(fileName, format(BuildTree()));
      progress.Advance();
    }

    private static XElement ToXml(Node node, bool detailed, Func<string, string> elementName)
    {
      var element = new XElement(elementName(node.Kind),
        node.Kind == "Root" ? null : new XAttribute("Name", node.Name),
        new XAttribute("CoveredStatements", node.Covered),
        new XAttribute("TotalStatements", node.Total),
        new XAttribute("CoveragePercent", node.Percent),
        node.Children.Select(child => ToXml(child, detailed, elementName)));
      if (detailed && node.Member != null)
        element.Add(node.Member.Statements.Select((covered, index) => new XElement("Statement", new XAttribute("Index", index), new XAttribute("Covered", covered))));
      return element;
    }

    public void BuildReport(string fileName, bool includeEnvironmentSpecificInfo, ProgressId progressId) =>
      Write(fileName, progressId, tree => ToXml(tree, false, kind => kind).ToString());

    void IDetailedXmlReportBuilder.BuildReport(string fileName, bool includeEnvironmentSpecificInfo, ProgressId progressId) =>
      Write(fileName, progressId, tree => ToXml(tree, true, kind => kind).ToString());

    void INDependReportBuilder.BuildReport(string fileName, bool includeEnvironmentSpecificInfo, ProgressId progressId) =>
      Write(fileName, progressId, tree => ToXml(tree, false, kind => kind == "Root" ? "PrjCoverage" : kind == "Member" ? "Method" : kind).ToString());

    void IJsonReportBuilder.BuildReport(string fileName, bool includeEnvironmentSpecificInfo, ProgressId progressId) =>
      Write(fileName, progressId, ToJson);

    void IHtmlReportBuilder.BuildReport(string fileName, bool includeEnvironmentSpecificInfo, CustomWebProxySettings proxySettings, ProgressId progressId) =>
      Write(fileName, progressId, tree =>
      {
        var html = new StringBuilder("<html><body><table><tr><th>Symbol</th><th>Coverage (%)</th><th>Covered statements</th><th>Total statements</th></tr>\n");
        void Row(Node node, int depth)
        {
          if (node.Kind != "Root")
            html.AppendFormat(CultureInfo.InvariantCulture, "<tr><td style=\"padding-left:{0}em\">{1}</td><td>{2}</td><td>{3}</td><td>{4}</td></tr>\n",
              depth, WebUtility.HtmlEncode(node.Name), node.Percent, node.Covered, node.Total);
          foreach (var child in node.Children)
            Row(child, depth + 1);
        }
        Row(tree, -1);
        return html.Append("</table></body></html>\n").ToString();
      });

    private static string ToJson(Node node)
    {
      var name = node.Kind == "Root" ? "" : $"\"Kind\":\"{node.Kind}\",\"Name\":\"{Escape(node.Name)}\",";
      return "{" + name + $"\"CoveredStatements\":{node.Covered},\"TotalStatements\":{node.Total},\"CoveragePercent\":{node.Percent}," +
             "\"Children\":[" + string.Join(",", node.Children.Select(ToJson)) + "]}";
    }

    private static string Escape(string text) => text.Replace("\\", "\\\\").Replace("\"", "\\\"");
  }
}
