/*
 * Feature presenter that chooses which tests the coverage statistics are based on. It exposes
 * observable state about unit test sessions, actions that open the sessions and explorer windows,
 * and a popup listing tests without coverage info.
 */
using System.Runtime.Serialization;
using JetBrains.Annotations;
using JetBrains.Application.UI.PopupLayout;
using JetBrains.dotCover.Interactive.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.SolutionCoverageBrowser.Presenters.Interface
{
  public interface ISolutionCoverageStatisticsTypeFeaturePresenter : ISolutionCoverageSnapshotFeaturePresenter, IStatefulFeaturePresenter
  {
    /// <summary>
    /// Holds one of the StatisticsType values declared below.
    /// </summary>
    [NotNull]
    IProperty<StatisticsType> StatisticsType { get; }

    [NotNull]
    IProperty<bool> SessionsExist { get; }

    [NotNull]
    IProperty<string> ActiveSessionName { get; }

    [NotNull]
    IProperty<bool> ActiveSessionHasSelectedTests { get; }

    void OpenUnitTestSessions();

    void OpenUnitTestExplorer();

    [NotNull]
    IProperty<bool> TestsWithMissingCoverageInfoFound { get; }

    /// <summary>
    /// The popup is placed using the given context source.
    /// </summary>
    void ShowTestsWithMissingCoverageInfo([NotNull] PopupWindowContextSource popupWindowContextSource);
  }

  /// <summary>
  /// DataContract and EnumMember without an explicit Value serialize each value by its member name,
  /// so renaming a member changes its serialized form.
  /// </summary>
  [DataContract]
  public enum StatisticsType
  {
    [EnumMember]
    AllTests,

    [EnumMember]
    SelectedSession,

    [EnumMember]
    SelectedTests
  }
}
