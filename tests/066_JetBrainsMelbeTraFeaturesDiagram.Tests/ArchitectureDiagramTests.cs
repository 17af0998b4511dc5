/*
 * Checks architecture diagrams built over a project model from DiagramSolution. The graph manager
 * builds a persistent graph from the solution, and a view model filters and groups it. Graph
 * persistence writes the graph to XML and reads it back. Tests that read the graph back bind it to
 * the solution again and inspect its diff, which lists the elements to remove and the new ones
 * after projects or references changed between the write and the read. Each test makes its own
 * DiagramSolution in a using block, so its temp folder and lifetime end with that test.
 */
using System.Linq;
using System.Xml;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Graph;
using JetBrains.MelbeTra.Features.Diagramming.Core.ArchitectureDiagrams.Loading;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.ProjectModel.Update;
using JetBrains.UI.Diagramming;
using JetBrains.UI.Diagramming.API;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Features.Diagramming.Tests
{
  [TestFixture]
  public class ArchitectureDiagramTests
  {
    /// <summary>The project dependency diagram of a solution whose folder "Src" holds App, which refers to Core, and Core.</summary>
    [Test]
    public void DiagramOfSolutionGroupsProjectsBySolutionFolderAndIsSavedAndReadBack()
    {
      using (var ide = new DiagramSolution())
      {
        var src = ide.AddSolutionFolder("Src");
        var app = ide.AddProject("App", src);
        var core = ide.AddProject("Core", src);
        // App refers to Core by project guid, which gives the graph its one edge.
        ide.AddReference(app, core);
        var manager = ide.Solution.GetComponent<IArchitectureGraphManager>();

        // The graph is built from the whole solution, and the view model below shows only App and
        // Core.
        var persistentGraph = manager.BuildFromSolution(ide.Solution);
        // The two false flags are passed as given. The assertions on Src show that these settings
        // group by solution folder.
        var view = manager.GetViewModel(persistentGraph, new GraphInputSettings(new[] {app, core}, false, false));

        Assert.That(view.Nodes.Select(node => node.Name), Is.EquivalentTo(new[] {"App", "Core"}));
        var edge = view.Edges.Single();
        // The edge runs the same way as the reference: App is the source and Core the target.
        Assert.That((edge.Source.Name, edge.Target.Name), Is.EqualTo(("App", "Core")));
        var folder = view.GroupNodes.Single();
        Assert.That(folder.Name, Is.EqualTo("Src"));
        Assert.That(folder.NestedElements, Is.EquivalentTo(view.Nodes));
        Assert.That(view.GetImmediateParent(view.Nodes.First()), Is.SameAs(folder));
        // The expected depth for one folder over two projects is 2.
        Assert.That(view.GroupingDepth, Is.EqualTo(2));

        // Exactly one persistence component is expected in the shell.
        var persistence = ide.Shell.GetComponents<IGraphPersistence>().Single();
        // The file lives in the solution's temp folder and is deleted with it when ide is
        // disposed.
        var file = ide.Folder.Combine("Shop.architecture.xml");
        persistence.WriteToXml(file, persistentGraph);
        var document = new XmlDocument();
        document.Load(file.FullPath);
        var readGraph = persistence.ReadGraphFromXml(document);

        // Nodes are compared as pairs of solution identifier and name, in any order.
        Assert.That(readGraph.Nodes.Cast<IProjectModelNode>().Select(node => (node.SolutionIdentifier, node.Name)),
          Is.EquivalentTo(persistentGraph.Nodes.Cast<IProjectModelNode>().Select(node => (node.SolutionIdentifier, node.Name))));
        var readEdge = (IProjectModelEdge) readGraph.Edges.Single();
        Assert.That((readEdge.SolutionIdentifier, readEdge.Source.Name, readEdge.Target.Name),
          Is.EqualTo((((IProjectModelEdge) persistentGraph.Edges.Single()).SolutionIdentifier, "App", "Core")));
        // Binding ties the read graph to the live solution. Since nothing changed after the write,
        // the diff is empty and the edge resolves to a project-to-project reference.
        readGraph.BindToCurrentSolution(ide.Solution);
        Assert.That(readGraph.DiffToCurrentSolution.IsEmpty(), Is.True);
        Assert.That(readEdge.GetProjectModelElement(ide.Solution), Is.InstanceOf<IProjectToProjectReference>());
      }
    }

    /// <summary>Grouped by the folders on the disk, the projects of the folder "src" below the solution's share its group, and
    /// the project in the solution's own folder stays at the top.</summary>
    [Test]
    public void DiagramGroupedByFileStructureGroupsProjectsByTheirFolderBelowTheSolutions()
    {
      using (var ide = new DiagramSolution())
      {
        var src = ide.AddSolutionFolder("Src");
        // The third argument is the disk folder inside the solution's folder. App and Core go to
        // "src", and Build goes to ".", the solution's folder itself.
        var app = ide.AddProject("App", src, "src");
        var core = ide.AddProject("Core", src, "src");
        var build = ide.AddProject("Build", src, ".");
        ide.AddReference(app, core);
        var manager = ide.Solution.GetComponent<IArchitectureGraphManager>();

        var view = manager.GetViewModel(manager.BuildFromSolution(ide.Solution),
          new GraphInputSettings(new[] {app, core, build}, true, ArchitectureGroupings.FileStructure, false, false));

        var folder = view.GroupNodes.Single();
        Assert.That(folder.Name, Is.EqualTo("src"));
        Assert.That(folder.NestedElements.Cast<IDiagramGraphNode>().Select(node => node.Name), Is.EquivalentTo(new[] {"App", "Core"}));
        // Build sits in the solution's own folder, so it gets no parent group.
        Assert.That(view.GetImmediateParent(view.Nodes.Single(node => node.Name == "Build")), Is.Null);
      }
    }

    /// <summary>A diagram saved before App stopped referring to Core and Web, referring to Core, came: bound to the solution
    /// again, its reference of App is one to remove, and Web and its reference are new.</summary>
    [Test]
    public void DiagramReadBackTellsTheProjectsAndReferencesThatCameOrWentSince()
    {
      using (var ide = new DiagramSolution())
      {
        var src = ide.AddSolutionFolder("Src");
        var app = ide.AddProject("App", src);
        var core = ide.AddProject("Core", src);
        ide.AddReference(app, core);
        var persistence = ide.Shell.GetComponents<IGraphPersistence>().Single();
        var file = ide.Folder.Combine("Shop.architecture.xml");
        // Written before the changes below, so the file holds App, Core and the edge from App to
        // Core.
        persistence.WriteToXml(file, ide.Solution.GetComponent<IArchitectureGraphManager>().BuildFromSolution(ide.Solution));

        ((JetBrains.ProjectModel.Impl.ProjectImpl) app).References.Clear();
        // App's references were cleared just above, and now Web is added with its own reference to
        // Core.
        var web = ide.AddProject("Web", src);
        ide.AddReference(web, core);
        var document = new XmlDocument();
        document.Load(file.FullPath);
        var readGraph = persistence.ReadGraphFromXml(document);
        // Binding compares the graph as read with the solution as it is now.
        readGraph.BindToCurrentSolution(ide.Solution);

        var diff = readGraph.DiffToCurrentSolution;
        // The edge from App to Core is the only element to remove.
        var removed = diff.ElementsToRemove.Cast<IProjectModelEdge>().Single();
        Assert.That((removed.Source.Name, removed.Target.Name), Is.EqualTo(("App", "Core")));
        // Web and its edge to Core are the new elements.
        Assert.That(diff.NewElements.OfType<IProjectModelNode>().Select(node => node.Name), Is.EqualTo(new[] {"Web"}));
        var added = diff.NewElements.OfType<IProjectModelEdge>().Single();
        Assert.That((added.Source.Name, added.Target.Name), Is.EqualTo(("Web", "Core")));
      }
    }

    /// <summary>A diagram saved before the project Tools came, bound to the solution again: Tools stays new through the bind
    /// (as the diagram's styling of new elements reads it), and the graph has a diff.</summary>
    [Test]
    public void DiagramReadBackAfterAProjectCameKeepsTheProjectNew()
    {
      using (var ide = new DiagramSolution())
      {
        var src = ide.AddSolutionFolder("Src");
        ide.AddProject("App", src);
        var persistence = ide.Shell.GetComponents<IGraphPersistence>().Single();
        var file = ide.Folder.Combine("Shop.architecture.xml");
        persistence.WriteToXml(file, ide.Solution.GetComponent<IArchitectureGraphManager>().BuildFromSolution(ide.Solution));

        // Tools is added after the write, so the saved file does not contain it.
        ide.AddProject("Tools", src);
        var document = new XmlDocument();
        document.Load(file.FullPath);
        // The cast to the concrete graph is needed to reach HasDiff.
        var readGraph = (ArchitecturePersistentGraph) persistence.ReadGraphFromXml(document);
        readGraph.BindToCurrentSolution(ide.Solution);

        // The Tools node's Kind is still New after the bind.
        Assert.That(readGraph.Nodes.Cast<IProjectModelNode>().Single(node => node.Name == "Tools").Kind, Is.EqualTo(ElementKind.New));
        Assert.That(readGraph.HasDiff, Is.True);
      }
    }

    /// <summary>App refers to the assembly file that Core builds: that reference, made a graph element, is an edge from App
    /// to Core.</summary>
    [Test]
    public void ReferenceToTheAssemblyOfAProjectBecomesAnEdgeToThatProject()
    {
      using (var ide = new DiagramSolution())
      {
        var src = ide.AddSolutionFolder("Src");
        var app = ide.AddProject("App", src);
        var core = ide.AddProject("Core", src);
        ((ManagedProjectBuildSettings) core.ProjectProperties.BuildSettings).OutputAssemblyName = GetType().Assembly.GetName().Name;
        ((ProjectImpl) app).References.Add(Pair.Of<IProjectReferenceDescriptor, IProjectReferenceProperties>(
          new ProjectToAssemblyReferenceDescriptor(null, AssemblyNameInfo.Empty, FileSystemPath.Parse(GetType().Assembly.Location)), null));
        // Core's output assembly name and App's assembly reference both point at this test
        // assembly, so App's only module reference is to the file Core builds. Nodes for App and
        // Core are created before that reference is turned into an element.
        var graph = new ArchitecturePersistentGraph(ide.Solution);
        var builder = ide.Solution.GetComponent<IArchitectureElementBuilder>();
        graph.CreateGraphElement(app, builder);
        graph.CreateGraphElement(core, builder);

        // The same builder turns App's single module reference into an element, which is expected
        // to be an edge.
        var edge = (IDiagramGraphEdge) graph.CreateGraphElement(app.GetAllModuleReferences().Single(), builder);

        Assert.That((edge.Source.Name, edge.Target.Name), Is.EqualTo(("App", "Core")));
      }
    }
  }
}
