/*
 * Creates coverage adornment presentations for statements whose coverage details come from unit
 * tests, and is active only in the dotCover unit-testing zone. The factory holds one live,
 * application-wide setting property. It passes that property to every AdornmentBrushParameters it
 * builds, so all presentations share the setting. Each parameter object picks a highlighter name
 * from the statement's test counts and that setting, and raises its Changed signal when the
 * setting flips, so the presentation can re-query the name.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Settings;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface;
using JetBrains.dotCover.Ide.Core.DocumentsMarkup.Model.Interface.UnitTesting;
using JetBrains.dotCover.Ide.Core.Highlighting.Model.Interface;
using JetBrains.ProjectModel;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.TextAdornments.UnitTesting
{
    /// <summary>
    /// Marks this namespace's components as requiring the dotCover unit-testing zone; they load
    /// only when it is active.
    /// </summary>
    [ZoneMarker]
    public class ZoneMarker : IRequire<IDotCoverUnitTestingZone>
    {
    }

    [SolutionComponent]
    internal class UnitTestingCoverageAdornmentPresentationFactory : IVsDocumentCoverageAdornmentPresentationFactory
    {
        private readonly IVsDocumentCoverageMarkupColorsProvider myColorsProvider;
        private readonly IProperty<Boolean> myConsiderUnitTestResults;

        public UnitTestingCoverageAdornmentPresentationFactory([NotNull] Lifetime lifetime, [NotNull] IVsDocumentCoverageMarkupColorsProvider colorsProvider,
            [NotNull] ISettingsStore settingsStore)
        {
            myColorsProvider = colorsProvider;
            // Binds the store live for the component lifetime. The property below then follows
            // later edits to the setting, not just its value at construction.
            var settingsStoreLive = settingsStore.BindToContextLive(lifetime, ContextRange.ApplicationWide);
            myConsiderUnitTestResults = settingsStoreLive.GetValueProperty(lifetime, (HighlightingSettings s) => s.ConsiderUnitTestResultsInHighlightingColors);
        }

        public bool TryCreatePresentation(Lifetime lifetime, StatementCoverageInfo statementCoverageInfo, out IVsDocumentCoverageAdornmentPresentation presentation)
        {
            presentation = null;
            // Returns null when the statement's details are not unit-test details. The method then
            // returns false and leaves presentation null.
            var detailsStatementCoverageInfo = statementCoverageInfo.TryCastCoverageDetails<IUnitTestsCoverageDetails>();
            if (detailsStatementCoverageInfo == null)
            {
                return false;
            }

            var adornmentBrushParameters = new AdornmentBrushParameters(lifetime, detailsStatementCoverageInfo.CoverageDetails, myConsiderUnitTestResults);
            presentation = new CoverageAdornmentPresentation(lifetime, myColorsProvider, adornmentBrushParameters);
            return true;
        }

        private class AdornmentBrushParameters : CoverageAdornmentPresentation.AdornmentBrushParametersBase
        {
            private readonly IUnitTestsCoverageDetails myCoverageDetails;
            private readonly IProperty<Boolean> myConsiderUnitTestResults;

            public AdornmentBrushParameters(Lifetime lifetime, IUnitTestsCoverageDetails coverageDetails, IProperty<Boolean> considerUnitTestResults) : base(lifetime)
            {
                myCoverageDetails = coverageDetails;
                myConsiderUnitTestResults = considerUnitTestResults;

                // Each change of the setting is piped into Changed for the presentation's
                // lifetime. HighlighterId is recomputed on read, so listeners see the new name.
                myConsiderUnitTestResults.Change.FlowInto(lifetime, Changed);
            }

            public override string HighlighterId
            {
                get
                {
                    // Worked cases: 0 tests gives Uncovered whatever the setting. With 3 tests and
                    // 1 failed, the setting off gives Covered and the setting on gives Covered by
                    // Failed Tests. With 3 tests and 0 failed, the setting on gives Covered by
                    // Successful Tests.
                    var highlighterId = myCoverageDetails.TotalTestsCount == 0
                        ? "dotCover Code Highlighter (Uncovered)"
                        : !myConsiderUnitTestResults.Value
                            ? "dotCover Code Highlighter (Covered)"
                            : myCoverageDetails.FailedTestsCount > 0
                                ? "dotCover Code Highlighter (Covered by Failed Tests)"
                                : "dotCover Code Highlighter (Covered by Successful Tests)";

                    return highlighterId;
                }
            }

            /// <summary>
            /// Adornments from these parameters never request fading.
            /// </summary>
            public override bool FadingNeeded => false;
        }
    }
}
