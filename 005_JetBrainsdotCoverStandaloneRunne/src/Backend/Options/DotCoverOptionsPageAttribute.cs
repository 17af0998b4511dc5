/*
 * Subclasses the options page attribute without adding anything but its own type, and the pages
 * list builds its catalog filter from that type.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.UI.Options;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  internal class DotCoverOptionsPageAttribute : OptionsPageAttribute
  {
    public DotCoverOptionsPageAttribute([NotNull] string id, [NotNull] string name, Type typeofIcon)
      : base(id, name, typeofIcon)
    {
    }
  }
}
