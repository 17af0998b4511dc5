using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.TextControl;

#pragma warning disable 618

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment.Calculators
{
  /// <summary>
  /// Calculator performs predictive calculations for code adornments.
  /// </summary>
  public interface IPredictiveCalculator
  {
    /// <summary>
    /// Ensures the control flow graph is rebuilt before calculations.
    /// </summary>
    void EnsureControlFlowGraphRebuilding();

    /// <summary>
    /// Calculates all debugger-related code adornments.
    /// </summary>
    Task CalculateAsync(Lifetime lifetime, ITextControl editor, FramePosition frame, IProjectFile projectItem, IPsiSourceFile psiSourceFile);

    /// <summary>
    /// Calculates loops.
    /// </summary>
    Task CalculateLoopsAsync(Lifetime lifetime);

    /// <summary>
    /// Updates adornments without re-calculating them.
    /// </summary>
    void UpdateAdornmentsOnly(Lifetime lifetime);

    /// <summary>
    /// Prints predictive debugger highlightings.
    /// </summary>
    Task PrintHighlighters(Lifetime lifetime);

    /// <summary>
    /// Returns calculated adornments.
    /// </summary>
    IEnumerable<IAdornment> GetCalculatedAdornments();

    /// <summary>
    /// Clears the calculator.
    /// </summary>
    void Clear();
  }
}

#pragma warning restore 618
