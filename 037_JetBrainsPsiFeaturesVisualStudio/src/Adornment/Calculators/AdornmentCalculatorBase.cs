/*
 * Holds the adornments and custom debug controls that a derived calculator fills in during
 * CalculateAsync. The getters return the live lists rather than copies, so callers see later
 * additions. Clear empties both lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.TextControl;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Adornment.Calculators
{
  public abstract class AdornmentCalculatorBase
  {
    protected List<IAdornment> Adornments = new List<IAdornment>();
    protected List<ICustomDebugControl> CustomControls = new List<ICustomDebugControl>();

    public abstract Task CalculateAsync(Lifetime lifetime, ITextControl editor, FramePosition frame,
      IProjectFile projectItem, IPsiSourceFile psiSourceFile);

    public IEnumerable<IAdornment> GetCalculatedAdornments()
    {
      return Adornments;
    }

    public IEnumerable<ICustomDebugControl> GetCustomDebugControls()
    {
      return CustomControls;
    }

    public void Clear()
    {
      CustomControls.Clear();
      Adornments.Clear();
    }
  }
}
