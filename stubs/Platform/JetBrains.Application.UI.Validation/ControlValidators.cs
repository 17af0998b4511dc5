// Stand-in for the platform's validators of one WinForms form, which the host checks and shows.
using System.Collections.Generic;

namespace JetBrains.Application.UI.Validation
{
  public class ControlValidators
  {
    public IList<IValidator> Validators { get; } = new List<IValidator>();
  }
}
