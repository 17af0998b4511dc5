/*
 * Checks how the Visual Studio 2019 description builder reads a .NET Core project's shared
 * frameworks. A Moq hierarchy describes App, its Dependencies node, a Frameworks node under that,
 * and two framework items, each carrying a late-bound automation object whose
 * Properties.Item(name).Value gives a string. The builder is resolved from a Visual Studio 2019
 * solution container with its components and mocks registered, then asked for the platform. Two
 * references are expected, in sibling order, each built from OriginalItemSpec and
 * TargetingPackVersion; an empty mock hierarchy gives null.
 */
using System.Linq;
using JetBrains.Application.platforms;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.SinceVs16.ProjectDocuments;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Caches;
using JetBrains.ProjectModel.Impl.Build;
using JetBrains.ProjectModel.Properties;
using JetBrains.Util.DevEnv;
using JetBrains.VsIntegration.ProjectDocuments.Projects.Builder;
using JetBrains.VsIntegration.Shell.EnvDte;
using Microsoft.VisualStudio.Shell.Interop;
using Moq;
using NUnit.Framework;

namespace JetBrains.Platform.VisualStudio.SinceVs16.Tests
{
  [TestFixture]
  public class ProjectDescriptionTests
  {
    /// <summary>An item of Visual Studio's automation model, read late-bound as Visual Studio's are.</summary>
    public sealed class DteItem
    {
      /// <summary>
      /// The keys are the two property names whose values the test expects in each reference: the
      /// spec as its path and the version as its version.
      /// </summary>
      public DteItem(string version, string spec) => Properties = new Values {["TargetingPackVersion"] = version, ["OriginalItemSpec"] = spec};
      public Values Properties { get; }
    }

    public sealed class Values : System.Collections.Generic.Dictionary<string, string>
    {
      /// <summary>
      /// Item gives null for a name that is absent, where the dictionary's indexer would throw.
      /// </summary>
      public DteProperty Item(string name) => TryGetValue(name, out var value) ? new DteProperty(value) : null;
    }

    public sealed class DteProperty
    {
      public DteProperty(object value) => Value = value;
      public object Value { get; }
    }

    /// <summary>
    /// One mock shared by Item and the test; every setup on it adds to the same hierarchy.
    /// </summary>
    private readonly Mock<IVsHierarchy> myProject = new Mock<IVsHierarchy>();

    /// <summary>
    /// Describes one hierarchy item: GetProperty returns 0 and hands out its name, parent, first
    /// visible child, next visible sibling and automation object through the out parameter.
    /// </summary>
    private void Item(uint id, string name, uint parent, uint firstChild, uint nextSibling, object extObject = null)
    {
      // The ids are boxed as int, converted unchecked: nil, 0xFFFFFFFF, becomes -1. Moq hands back
      // an out argument's value as it stands when Setup runs, so each local must hold its value
      // first.
      object nameValue = name, parentValue = unchecked((int) parent), child = unchecked((int) firstChild), sibling = unchecked((int) nextSibling), ext = extObject;
      myProject.Setup(p => p.GetProperty(id, (int) __VSHPROPID.VSHPROPID_Name, out nameValue)).Returns(0);
      myProject.Setup(p => p.GetProperty(id, (int) __VSHPROPID.VSHPROPID_Parent, out parentValue)).Returns(0);
      myProject.Setup(p => p.GetProperty(id, (int) __VSHPROPID.VSHPROPID_FirstVisibleChild, out child)).Returns(0);
      myProject.Setup(p => p.GetProperty(id, (int) __VSHPROPID.VSHPROPID_NextVisibleSibling, out sibling)).Returns(0);
      myProject.Setup(p => p.GetProperty(id, (int) __VSHPROPID.VSHPROPID_ExtObject, out ext)).Returns(0);
    }

    /// <summary>The solution's description builder of Visual Studio 2019 finds a .NET Core project's shared frameworks
    /// under its Dependencies node, from the targeting packs that Visual Studio's automation model gives; a project
    /// without them has no platform here.</summary>
    [Test]
    public void TheSharedFrameworksAreReadFromTheProjectsDependencies()
    {
      using var lifetime = new LifetimeDefinition();
      // The root id is the one the walk starts from; nil is given wherever an item has no parent,
      // child or next sibling.
      const uint root = 0xFFFFFFFE, nil = 0xFFFFFFFF;
      // The chain: root's first child is 10 (Dependencies), whose child is 11 (Frameworks), whose
      // children are 12 and 13 linked as siblings; 13's sibling nil ends the list.
      Item(root, "App", nil, 10, nil);
      Item(10, "Dependencies", root, 11, nil);
      Item(11, "Frameworks", 10, 12, nil);
      Item(12, "Microsoft.NETCore.App", 11, nil, 13, new DteItem("3.0.0", "/dotnet/packs/Microsoft.NETCore.App.Ref/3.0.0"));
      Item(13, "Microsoft.AspNetCore.App", 11, nil, nil, new DteItem("3.0.0", "/dotnet/packs/Microsoft.AspNetCore.App.Ref/3.0.0"));
      // The shell gets only the environment mock; the solution container is chained to it and
      // given components and mocks before the builder is resolved from it.
      var solution = new VisualStudio2019(lifetime.Lifetime, Mock.Of<IVsEnvironmentInformation>()).OpenSolution(lifetime.Lifetime)
        .Register(Mock.Of<ISolution>()).Register(Mock.Of<IPlatformManager>()).Register(Mock.Of<IProjectFileExtensions>())
        .Register(Mock.Of<ISolutionCaches>()).Register(new ProjectFilePropertiesFactory()).Register(Mock.Of<IVsModifiedHierarchyItems>())
        .Register(new RoslynAccess()).Register(Mock.Of<ITargetFrameworkIdDetector>()).Register(new OpenFolderSynchronizer())
        .Register(new ProjectPropertiesRequests()).Register(Mock.Of<IEnvDteWrapper>()).Register(new TargetFrameworkIdInProjectFile())
        .Register(new ProjectModelExtensionsContainer(lifetime.Lifetime, null, null));
      var builder = solution.GetComponents<VsProjectModelDescriptionBuilder16>().Single();

      var platform = builder.GetDotNetCorePlatform(myProject.Object);

      // The order follows the sibling walk, 12 before 13, and each line joins the spec and the
      // targeting pack version.
      Assert.That(platform.FrameworkReferences.Select(r => r.NameOrPath + " " + r.Version), Is.EqualTo(new[]
        {"/dotnet/packs/Microsoft.NETCore.App.Ref/3.0.0 3.0.0", "/dotnet/packs/Microsoft.AspNetCore.App.Ref/3.0.0 3.0.0"}));
      // A fresh mock with no setups describes no items, and the builder returns null for it.
      Assert.That(builder.GetDotNetCorePlatform(new Mock<IVsHierarchy>().Object), Is.Null);
    }
  }
}
