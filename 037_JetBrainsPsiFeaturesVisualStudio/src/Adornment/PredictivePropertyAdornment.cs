/*
 * Builds "name = value" annotations for predictive debugging, both in window text colour on the
 * predictive data tip background. PredictivePropertyAdornment takes the name from its tree node
 * and the value from a live debug property via the presenter. PredictiveSavedObjectAdornment reads
 * the node text under a read lock and takes the value from a SavedEdge while a debugger snapshot
 * is applied.
 */
using JetBrains.Application.UI.Components.Theming;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.CSharp.PredictiveDebugger.Accumulator;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.RichText;
using System;
using System.Windows;
using JetBrains.Application.Threading;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment
{
  internal class PredictivePropertyAdornment : Adornment
  {
    private readonly ClrTypeElementPainter myColourCache;

    public PredictivePropertyAdornment(ITreeNodePointer<ITreeNode> treeNodePointer, DebugProperty2 debugProperty, ColorTheme theme, ClrTypeElementPainter colourCache)
      : base(treeNodePointer, debugProperty, (_) => { }, theme)
    {
      myColourCache = colourCache;
    }

    public override Annotation ToAnnotation(DebugPropertyPresenter presenter)
    {
      TextStyle propertyTextStyle = TextStyle.FromForeColor(Theme.GetColor(ThemeColor.WindowText));
      var annotation = new Annotation(new RichText(), UIAction, Array.Empty<Annotation.Hyperlink>());
      // A missing tree node yields an empty name, so the text becomes " = value".
      annotation.Append(TreeNodePointer.GetTreeNode()?.GetText() ?? "", propertyTextStyle);
      annotation.Append(" = ", propertyTextStyle);
      annotation.Append(presenter.PresentObjectValue(DebugProperty, false));
      annotation.Text.SetBackColor(myColourCache.GetPredictiveDebuggerDataTipBackground());
      return annotation;
    }
  }

  internal class PredictiveSavedObjectAdornment : IAdornment
  {
    private readonly SavedEdge myEdge;
    private readonly ColorTheme myTheme;
    private readonly Action<UIElement> myAction;
    private readonly ClrTypeElementPainter myColourCache;
    private readonly DebuggerState2.Snapshot mySnapshot;

    public ITreeNodePointer<ITreeNode> TreeNodePointer { get; }

    public PredictiveSavedObjectAdornment(ITreeNodePointer<ITreeNode> treeNodePointer, DebuggerState2.Snapshot snapshot, SavedEdge edge, ColorTheme theme, Action<UIElement> action, ClrTypeElementPainter colourCache)
    {
      TreeNodePointer = treeNodePointer;
      mySnapshot = snapshot;
      myEdge = edge;
      myTheme = theme;
      myAction = action;
      myColourCache = colourCache;
    }

    public Annotation ToAnnotation(JetBrains.Lifetimes.Lifetime lifetime, ISolution solution)
    {
      TextStyle propertyTextStyle = TextStyle.FromForeColor(myTheme.GetColor(ThemeColor.WindowText));
      var annotation = new Annotation();
      using (ReadLockCookie.Create())
      {
        annotation.Append(TreeNodePointer.GetTreeNode()?.GetText(), propertyTextStyle);
      }
      annotation.Append(" = ", propertyTextStyle);
      // The edge value is read only inside this block, while the snapshot is applied.
      using (myEdge.ApplySnapshot(mySnapshot))
      {
        annotation.Append(myEdge.Value, propertyTextStyle);
      }
      // The background is set on the text before it is copied into the returned annotation, which
      // carries myAction.
      annotation.Text.SetBackColor(myColourCache.GetPredictiveDebuggerDataTipBackground());
      return new Annotation(annotation.Text, myAction, annotation.Hyperlinks.ToArray());
    }
  }
}
