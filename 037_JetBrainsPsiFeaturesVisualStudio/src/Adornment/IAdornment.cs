/*
 * Declares contracts for debugger adornments: one anchored to a syntax tree node pointer that
 * turns into an annotation for a solution, and one giving a document range plus a WPF control.
 */
using System.Windows;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Tree;
using JetBrains.UI.RichText;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment
{
  public interface IAdornment
  {
    ITreeNodePointer<ITreeNode> TreeNodePointer { get; }
    Annotation ToAnnotation(Lifetime lifetime, ISolution solution);
  }

  public interface ICustomDebugControl
  {
    DocumentRange Range { get; }
    bool IsAnnotation { get; }

    UIElement CreateControl();
  }
}
