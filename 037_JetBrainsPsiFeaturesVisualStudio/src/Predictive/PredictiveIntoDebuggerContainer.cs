/*
 * A step-into container for one call. It records results like any other container and, once it
 * holds anything, shows a step-into adornment at its node. Its own adornments and highlightings
 * are reported only while the shared CurrentCodeContainer points at this instance.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.TextControl.DocumentMarkup;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  internal class PredictiveIntoDebuggerContainer : PredictiveDebuggerContainer
  {
    private readonly ITreeNode myTreeNode;
    private readonly PredictiveAdornmentFactory myFactory;
    private readonly CurrentCodeContainer myCurrentCode;

    public readonly IDeclaredElement DeclaredElement;

    internal PredictiveIntoDebuggerContainer(ITreeNode treeNode, IDeclaredElement declaredElement,
      ISignal<VsDebugVisualizerComponent.CalculateAdornmentsMode> updateAdornmentsSignal, PredictiveAdornmentFactory factory,
      CurrentCodeContainer currentCode, PredictiveDebuggerContainer parent) : base(
      updateAdornmentsSignal, factory, currentCode, parent
    )
    {
      myTreeNode = treeNode;
      myFactory = factory;
      myCurrentCode = currentCode;
      DeclaredElement = declaredElement;
    }

    /// <summary>
    /// A non-empty container that is not current adds only the step-into adornment. The current
    /// container adds that adornment plus all of its nested adornments.
    /// </summary>
    public void AddAdornments(List<IAdornment> adornments)
    {
      if (this.Any())
        adornments.Add(myFactory.StepIntoAdornment(myTreeNode, DeclaredElement, this));

      if (myCurrentCode.Container == this)
      {
        AddAllAdornments(adornments);
      }
    }

    [CanBeNull]
    public IEnumerable<HighlightInfo> GetHighlightings()
    {
      return myCurrentCode.Container == this ? AllHighlightings() : null;
    }
  }
}
