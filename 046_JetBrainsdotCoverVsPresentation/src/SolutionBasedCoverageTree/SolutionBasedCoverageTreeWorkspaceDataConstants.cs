/*
 * Declares the data-context key that the coverage tree feature presenter is published under and
 * that actions use to retrieve it.
 */
using JetBrains.Application.DataContext;
using JetBrains.dotCover.Vs.Presentation.SolutionBasedCoverageTree.Presenters.Interface;

namespace JetBrains.dotCover.Vs.Presentation.SolutionBasedCoverageTree;

internal static class SolutionBasedCoverageTreeWorkspaceDataConstants
{
  public static readonly DataConstant<ISolutionBasedCoverageTreeFeaturePresenter> FeaturePresenter =
    new DataConstant<ISolutionBasedCoverageTreeFeaturePresenter>("SolutionBasedCoverageTreeFeaturePresenter");
}
