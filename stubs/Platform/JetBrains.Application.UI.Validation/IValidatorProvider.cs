// Stand-in for the platform's provider of the validators of a dialog's fields (a page or control that the host asks).
using System.Collections.Generic;

namespace JetBrains.Application.UI.Validation
{
  public interface IValidatorProvider
  {
    IEnumerable<IValidator> Validators { get; }
  }
}
