/*
 * Declares three concrete continuous testing mode actions. Each has its own action id, menu text
 * and icon, and each returns one mode from the dotCover mode set. Checking, labelling and toggling
 * all come from ContinuousTestingModeActionBase, so a new mode action only needs these attributes
 * and a mode override.
 */
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Ide.Core.Resources;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting;
using JetBrains.MelbeTra.UnitTestFramework.ContinuousTesting;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Actions.UnitTestSession
{
  [Action("ContinuousTesting.CoverNewAndOutdatedMode", "Cover New and Outdated Tests",
    Icon = typeof(UnitTestingCoverageThemedIcons.ContinuousTestingModeCover))]
  public class CoverNewAndOutdatedContinuousTestingModeAction : ContinuousTestingModeActionBase
  {
    protected override ContinuousTestingMode ContinuousTestingMode =>
      DotCoverContinuousTestingModes.CoverNewAndOutdated;
  }

  /// <summary>
  /// Unlike the other two actions, this mode is not limited to new or outdated tests.
  /// </summary>
  [Action("ContinuousTesting.RunAllMode", "Run All Tests",
    Icon = typeof(UnitTestingCoverageThemedIcons.ContinuousTestingModeRunAll))]
  public class RunAllContinuousTestingModeAction : ContinuousTestingModeActionBase
  {
    protected override ContinuousTestingMode ContinuousTestingMode => DotCoverContinuousTestingModes.RunAll;
  }

  [Action("ContinuousTesting.RunNewAndOutdatedMode", "Run New and Outdated Tests",
    Icon = typeof(UnitTestingCoverageThemedIcons.ContinuousTestingModeRunOutdated))]
  public class RunNewAndOutdatedContinuousTestingModeAction : ContinuousTestingModeActionBase
  {
    protected override ContinuousTestingMode ContinuousTestingMode =>
      DotCoverContinuousTestingModes.RunNewAndOutdated;
  }
}
