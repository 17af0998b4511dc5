/*
 * Tests that the endpoints viewer's presenter writes the right text into a presentable item. A
 * tree node is shown by the path its GetFullPath returns, and its PSI module is shown by the
 * module's DisplayName. Three small private classes supply the node, its module and the item that
 * receives the rich text.
 */
using System.Collections.Generic;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.TreeModels;
using JetBrains.MelbeTra.Feature.Services.Web.AspRouteTemplates.EndpointsProvider;
using JetBrains.MelbeTra.Psi;
using JetBrains.PsiFeatures.Web.UIInteractive.Internal.EndpointsViewer;
using JetBrains.UI.RichText;
using NUnit.Framework;

namespace JetBrains.PsiFeatures.Web.UIInteractive.Tests
{
  public class EndpointsViewerTreeNodePresenterTests
  {
    /// <summary>
    /// The module's DisplayName "WebApp" is the text expected for the module row. Its target
    /// framework is null.
    /// </summary>
    private sealed class Module : IPsiModule
    {
      public JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId TargetFrameworkId => null;
      public string DisplayName => "WebApp";
    }

    /// <summary>
    /// A node with the path "/api/values/{id}", one endpoint ("GET") and no children.
    /// </summary>
    private sealed class Node : IEndpointsTreeNode
    {
      public IPsiModule PsiModule { get; } = new Module();
      public IReadOnlyCollection<object> Endpoints { get; } = new object[] {"GET"};
      public IEnumerable<IEndpointsTreeNode> Children { get; } = new IEndpointsTreeNode[0];
      public string GetFullPath() => "/api/values/{id}";
    }

    private sealed class Item : IPresentableItem
    {
      /// <summary>
      /// Settable so that the presenter can store its output here; the test reads RichText.Text
      /// afterwards.
      /// </summary>
      public RichText RichText { get; set; }
      public PresentableItemImageCollection Images => null;
    }

    [Test]
    public void TheViewerListsAnEndpointByItsPathUnderItsModule()
    {
      // The endpoints viewer's tree shows each node of its model through the presenter.
      var presenter = new EndpointsViewerTreeNodePresenter();
      var node = new Node();
      var endpointItem = new Item();
      var moduleItem = new Item();
      // The presenter returns true for a node and for a module, so it accepts both kinds of
      // object, each with a null third argument and a default state.
      Assert.That(presenter.PresentObject(node, endpointItem, null, default(PresentationState)), Is.True);
      Assert.That(presenter.PresentObject(node.PsiModule, moduleItem, null, default(PresentationState)), Is.True);
      Assert.That(endpointItem.RichText.Text, Is.EqualTo("/api/values/{id}"));
      Assert.That(moduleItem.RichText.Text, Is.EqualTo("WebApp"));
    }
  }
}
