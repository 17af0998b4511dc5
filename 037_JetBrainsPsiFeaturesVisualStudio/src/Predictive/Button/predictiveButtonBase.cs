/*
 * Tracks whether prediction is enabled for the current method and turns that into
 * PredictionEnabled state changes. Each method keeps its own flag, keyed by its ToString text and
 * seeded from a shared default. SetMethod, Toggle and Reset each update that data and then call
 * Fire, which moves the state. Draw records the range and lifetime before the subclass draws.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi.Tree;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive.Button
{
  internal abstract class PredictiveButtonBase
  {
    private Lifetime myCurrentLifetime;
    private bool myDefault;

    private readonly Dictionary<string, bool> myMethods;

    [CanBeNull]
    private string myCurrent;
    private DocumentRange myCurrentRange;

    protected PredictiveButtonBase(Lifetime currentLifetime)
    {
      myCurrentLifetime = currentLifetime;
      myMethods = new Dictionary<string, bool>();
      PredictionEnabled = new Property<PredictiveDebuggerState>("PredictButton.PredictionEnabled");
    }

    public IProperty<PredictiveDebuggerState> PredictionEnabled { get; }

    public DocumentRange CurrentRange
    {
      get
      {
        // Once the last drawn lifetime has ended, the range is reset to InvalidRange and stays
        // that way until the next Draw.
        if (!myCurrentLifetime.IsAlive) return myCurrentRange = DocumentRange.InvalidRange;

        return myCurrentRange;
      }
    }

    public Lifetime CurrentLifetime => myCurrentLifetime;

    public void Draw(Lifetime lifetime, DocumentRange range)
    {
      // Stored before DrawImpl so that CurrentRange and CurrentLifetime already describe the new
      // drawing while it runs.
      myCurrentLifetime = lifetime;
      myCurrentRange = range;
      DrawImpl(lifetime, range);
    }

    protected abstract void DrawImpl(Lifetime lifetime, DocumentRange range);

    public void Toggle()
    {
      // With no current method nothing is flipped, but Fire still runs and uses the default.
      if (myCurrent != null)
      {
        // A method seen first through Toggle is stored with the opposite of the default, so one
        // toggle leaves the default.
        if (myMethods.TryGetValue(myCurrent, out var enabled))
          myMethods[myCurrent] = !enabled;
        else
          myMethods[myCurrent] = !myDefault;
      }

      Fire();
    }

    public void Reset(bool value)
    {
      // Clears every per-method flag, so all methods, including the current one, fall back to the
      // new default.
      myDefault = value;
      myMethods.Clear();
      Fire();
    }

    public void SetMethod(ITreeNode method)
    {
      var key = method.ToString();
      if (myCurrent == key) return;


      // Only declarations with a declared element get a flag. Any other node clears the current
      // method, so the default applies.
      if ((method as IDeclaration)?.DeclaredElement != null)
      {
        myMethods.TryAdd(key, myDefault);
        myCurrent = key;
      }
      else myCurrent = null;

      Fire();
    }
    
    private void Fire()
    {
      // Example with default false: SetMethod(M) stores M=false, then Toggle sets M=true and a
      // Disabled state becomes Called. A second Toggle sets M=false, but Called stays, because the
      // branch below leaves it alone.
      bool isEnabled = myCurrent != null && myMethods.TryGetValue(myCurrent, out var localIsEnabled)
        ? localIsEnabled
        : myDefault;

      var currentState = PredictionEnabled.Value;
      if (!isEnabled)
      {
        if (currentState != PredictiveDebuggerState.Disabled && currentState != PredictiveDebuggerState.Called)
          PredictionEnabled.Value = PredictiveDebuggerState.Disabled;
        return;
      }

      switch (currentState)
      {
        case PredictiveDebuggerState.Disabled:
          PredictionEnabled.Value = PredictiveDebuggerState.Called;
          break;
        case PredictiveDebuggerState.Called:
        case PredictiveDebuggerState.Continued:
          PredictionEnabled.Value = PredictiveDebuggerState.Finished;
          break;
        case PredictiveDebuggerState.Finished:
          break;
        default:
          throw new System.ArgumentOutOfRangeException();
      }
    }
  }
}
