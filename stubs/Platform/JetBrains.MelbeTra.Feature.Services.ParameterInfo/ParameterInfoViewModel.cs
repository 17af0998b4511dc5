// Stand-in for the product's view model of a parameter info popup, which the engine (not rebuilt) fills: its candidates,
// which of them fit the call, the signature chosen, the argument at the caret and the named arguments; a view shows it.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;

namespace JetBrains.MelbeTra.Feature.Services.ParameterInfo
{
  public class ParameterInfoViewModel : AAutomation
  {
    private readonly bool[] myEnabled;

    /// <summary>Every candidate fits where no flags are given.</summary>
    public ParameterInfoViewModel(IList<ICandidate> candidates, ParameterInfoSettings settings, bool[] enabled = null, int maxCandidates = int.MaxValue)
    {
      Candidates = candidates;
      Settings = settings;
      myEnabled = enabled ?? candidates.Select(_ => true).ToArray();
      MaxCandidates = maxCandidates;
      ActiveSignature = new Property<int>("ParameterInfoViewModel.ActiveSignature", System.Array.IndexOf(myEnabled, true));
    }

    public IList<ICandidate> Candidates { get; }

    public ParameterInfoSettings Settings { get; }

    /// <summary>The most candidates shown at once.</summary>
    public int MaxCandidates { get; }

    /// <summary>The index of the candidate chosen; negative for none.</summary>
    public IProperty<int> ActiveSignature { get; }

    /// <summary>The index of the argument at the caret; negative for none.</summary>
    public IProperty<int> ActiveParameter { get; } = new Property<int>("ParameterInfoViewModel.ActiveParameter", -1);

    public IProperty<string[]> NamedArguments { get; } = new Property<string[]>("ParameterInfoViewModel.NamedArguments", new string[0]);

    public bool IsCandidateEnabled(int index) => myEnabled[index];

    /// <summary>Whether the user may choose the candidate: one of them that fits the call.</summary>
    public bool CanSelectSignature(int index) => index >= 0 && index < Candidates.Count && myEnabled[index];
  }
}
