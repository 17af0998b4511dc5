/*
 * Immutable description of an icon to animate. It holds a required main icon, a flag saying
 * whether that icon rotates, and the decorator icons drawn with it.
 */
using System;
using System.Collections.Generic;
using JetBrains.UI.Icons;
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Indicator.ViewModels.AnimatedIcon
{
  public class AnimatedIcon
  {
    public AnimatedIcon([NotNull] IconId mainIcon, bool mainIconRotates, params IconId[] decoratorIcons)
    {
      MainIcon = mainIcon ?? throw new ArgumentNullException(nameof(mainIcon));
      MainIconRotates = mainIconRotates;
      // A null decorator array becomes a shared empty list. Otherwise the icons are copied, so
      // later changes to the caller's array do not reach this object.
      DecoratorIcons = decoratorIcons == null
        ? EmptyList<IconId>.InstanceList
        : new List<IconId>(decoratorIcons);
    }

    [NotNull] public IconId MainIcon { get; }
    public bool MainIconRotates { get; }
    [NotNull] public IEnumerable<IconId> DecoratorIcons { get; }
  }
}
