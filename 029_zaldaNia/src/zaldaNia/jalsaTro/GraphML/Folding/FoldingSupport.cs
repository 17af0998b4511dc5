using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Support;
using zaldaNia.Support.Annotations;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.GraphML.Parser;
using zaldaNia.jalsaTro.GraphML.Writer;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Markup.Common;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.GraphML.Folding
{
  /// <summary>
  /// Writes and reads the state of a folding view with the master graph: for each group node
  /// collapsed in the view, its collapsed look (layout, style, labels) as a
  /// <see cref="NodeViewState"/>; reading it back gives the <see cref="FoldingElementFactory"/>
  /// the creation properties <c>NodeViewState</c> and <c>Expanded</c>, which collapse the group
  /// again with that look.
  /// </summary>
  public static class FoldingSupport
  {
    private const string NodeViewStateName = "NodeViewState";

    /// <summary>The folding view that is written or read into (its master graph is the graph of the document).</summary>
    public static readonly PropertyKey<IFoldingView> FoldingViewKey =
      new PropertyKey<IFoldingView>("zaldaNia.jalsaTro.GraphML.Folding.FoldingSupport.FoldingView");

    /// <summary>Adds the key of the collapsed groups' states when a folding view is written.</summary>
    public static void OnQueryFoldingHandlers(object sender, [NotNull] OutputHandlerEventArgs e)
    {
      IFoldingView view = e.Context.GetContextValue(FoldingViewKey);
      if (view != null)
      {
        e.AddHandler(new NodeViewStateWriter(view), KeyScope.Node);
      }
    }

    /// <summary>Reads the key of the collapsed groups' states into the creation properties.</summary>
    public static void OnQueryFoldingHandlers(object sender, [NotNull] QueryInputEventArgs e)
    {
      if (!e.Handled && GraphMLIOHandler.IsKeyMatch(e.KeyDefinition, KeyScope.Node, NodeViewStateName, SerializationProperties.FoldingNamespace))
      {
        var parser = new NodeViewStateParser();
        GraphMLIOHandler.InitializeParser(e, parser, true);
        e.AddHandler(parser);
        e.Handled = true;
      }
    }

    /// <summary>
    /// Adds saved labels to a folded item; a label style or parameter that was left unspecified is
    /// the master graph's default for <paramref name="owner"/>, an unset tag is none.
    /// </summary>
    internal static void AddLabels([NotNull] ILabelOperations target, [CanBeNull] IEnumerable labels, [NotNull] IGraph graph, [NotNull] ILabelOwner owner)
    {
      if (labels == null)
      {
        return;
      }
      foreach (ILabel label in labels)
      {
        ILabelModelParameter parameter = label.LabelModelParameter != null && label.LabelModelParameter != UnspecifiedLabelStyle.UnspecifiedParameter
          ? label.LabelModelParameter
          : GraphExtensions.GetLabelModelParameter(graph, owner);
        ILabelStyle style = label.Style != null && label.Style != UnspecifiedLabelStyle.Instance
          ? label.Style
          : GraphExtensions.GetLabelStyle(graph, owner);
        object tag = label.Tag == TagMode.NotSet ? null : label.Tag;
        SizeD size = label.PreferredSize.IsEmpty
          ? GraphExtensions.MeasureLabel(graph, owner, style, parameter, label.Text, tag)
          : label.PreferredSize;
        target.AddLabel(parameter, style, label.Text, size, tag);
      }
    }

    /// <summary>Writes the look of a group node that is collapsed in the view; other nodes get no data.</summary>
    private sealed class NodeViewStateWriter : KeyDefinition2<INode, NodeViewState>
    {
      private readonly IFoldingView view;

      public NodeViewStateWriter(IFoldingView view) : base(KeyScope.Node, NodeViewStateName, KeyType.Complex)
      {
        this.view = view;
        AddUriToKeyDefinition(SerializationProperties.FoldingNamespace + "/" + NodeViewStateName);
      }

      public override bool RequiresKeyDefinition(IWriteContext ctx)
      {
        var node = ctx.CurrentObject as INode;
        return node == null || GetValue(ctx, node) == null || base.RequiresKeyDefinition(ctx);
      }

      protected override NodeViewState GetValue(IWriteContext context, INode key)
      {
        if (key == null || view.Manager.MasterHierarchy.IsLeaf(key))
        {
          return null;
        }
        INode local = view.FindLocalItem(key);
        if (local == null || view.IsExpanded(local))
        {
          return null;
        }
        var state = new NodeViewState { Layout = local.Layout.ToRectD(), Style = local.Style };
        foreach (ILabel label in local.Labels)
        {
          state.Labels.Add(label);
        }
        return state;
      }

      protected override void WriteValueCore(IWriteContext context, NodeViewState data)
      {
        GraphMLWriterExtensions.Serialize(context, data);
      }
    }

    /// <summary>Reads a saved look into the creation properties of the group node before it is created.</summary>
    private sealed class NodeViewStateParser : KeyedDataParser<INode, NodeViewState>
    {
      public NodeViewStateParser() : base(ProcessingPrecedence.BeforeOwner)
      {
      }

      protected override NodeViewState ParseDataCore(IParseContext context, XObject node)
      {
        XElement content = ((XElement) node).Elements().FirstOrDefault();
        return content == null ? null : context.Deserialize<NodeViewState>(context, content);
      }

      protected override void SetValue(IParseContext context, INode key, NodeViewState data)
      {
        var properties = LookupExtensions.Get<GenericObjectParser>(context);
        FoldingManager manager = context.GetContextValue(SerializationProperties.FoldingManagerKey);
        if (properties == null || manager == null || data == null)
        {
          return;
        }
        var state = new MasterNodeState(null, manager);
        state.SetLayout(data.Layout);
        state.SetStyle(data.Style);
        foreach (ILabel label in data.Labels)
        {
          state.AddLabel(null, label.Style, label.Text, label.LabelModelParameter, label.PreferredSize, label.Tag);
        }
        properties[NodeViewStateName] = new Dictionary<NodeKey, INode> { { new NodeKey(null, true), state } };
        properties["Expanded"] = false;
      }
    }
  }
}
