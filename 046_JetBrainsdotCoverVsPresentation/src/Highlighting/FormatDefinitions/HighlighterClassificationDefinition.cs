/*
 * Declares the editor format definitions that Visual Studio uses to color coverage highlighting:
 * one "Code Highlighter" and one "Code Marker" for each of the Uncovered, Covered and Covered by
 * Successful Tests states. Each class is exported through MEF as an EditorFormatDefinition and
 * also exports a ClassificationTypeDefinition under the same name, derived from "formal language".
 * Classifiers can then tag text with that name, and the editor applies the matching background.
 * The shared base class turns a hex color string into the background color, shows only that
 * background to the user, and sets the display name. Both Covered variants use the same pair of
 * colors as the Successful Tests variants.
 */
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Utilities;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace JetBrains.dotCover.Vs.Presentation.Highlighting.FormatDefinitions
{
    /// <summary>
    /// Base for every coverage format definition here; subclasses vary only in color string and
    /// name.
    /// </summary>
    internal abstract class HighlighterClassificationDefinitionBase : ClassificationFormatDefinition
    {
        protected HighlighterClassificationDefinitionBase(string backgroundColorString, string name)
        {
            // ColorConverter parses the string in the constructor and returns an object, so it is
            // cast to a nullable Color. An unparseable string throws when MEF creates the export.
            BackgroundColor = (Color?)ColorConverter.ConvertFromString(backgroundColorString);
            // Turns off foreground customization, so Fonts and Colors offers only the background
            // for these entries.
            ForegroundCustomizable = false;
            DisplayName = name;
        }
    }

    /// <summary>
    /// The MEF attributes bind this format to the classification type of the same Name, make it
    /// user-visible, and order it between the two named priority definitions. Its layering against
    /// other formats depends on those named definitions.
    /// </summary>
    [Export(typeof(EditorFormatDefinition))]
    [Name(Name)]
    [ClassificationType(ClassificationTypeNames = Name)]
    [DisplayName(Name)]
    [UserVisible(true)]
    [Order(After = "MelbeTra Highlight Priority", Before = "MelbeTra Top Priority")]
    [UsedImplicitly]
    internal class UncoveredCodeHighlighterClassificationDefinition : HighlighterClassificationDefinitionBase
    {
        /// <summary>
        /// The name is used at once as the export name, the classification type and the display
        /// name. Code that looks formats up by string must match it exactly.
        /// </summary>
        private const string Name = "dotCover Code Highlighter (Uncovered)";

        /// <summary>
        /// MEF reads this field only for its export attributes; the code never assigns it. Without
        /// it, no classification type with this name would exist.
        /// </summary>
        [Export, Name(Name), BaseDefinition("formal language")]
        [UsedImplicitly]
        internal ClassificationTypeDefinition ClassificationTypeDefinition;

        /// <summary>
        /// The color is parsed by the base constructor each time MEF creates this definition.
        /// </summary>
        public UncoveredCodeHighlighterClassificationDefinition() : base("#D8D8D8", Name)
        {
        }
    }

    [Export(typeof(EditorFormatDefinition))]
    [Name(Name)]
    [ClassificationType(ClassificationTypeNames = Name)]
    [DisplayName(Name)]
    [UserVisible(true)]
    [Order(After = "MelbeTra Highlight Priority", Before = "MelbeTra Top Priority")]
    [UsedImplicitly]
    internal class UncoveredMarkerHighlighterClassificationDefinition : HighlighterClassificationDefinitionBase
    {
        private const string Name = "dotCover Code Marker (Uncovered)";

        [Export, Name(Name), BaseDefinition("formal language")]
        [UsedImplicitly]
        internal ClassificationTypeDefinition ClassificationTypeDefinition;

        /// <summary>
        /// The marker counterpart of the uncovered code highlighter, with its own color.
        /// </summary>
        public UncoveredMarkerHighlighterClassificationDefinition() : base("#C4C4C4", Name)
        {
        }
    }

    [Export(typeof(EditorFormatDefinition))]
    [Name(Name)]
    [ClassificationType(ClassificationTypeNames = Name)]
    [DisplayName(Name)]
    [UserVisible(true)]
    [Order(After = "MelbeTra Highlight Priority", Before = "MelbeTra Top Priority")]
    [UsedImplicitly]
    internal class CoveredCodeHighlighterClassificationDefinition : HighlighterClassificationDefinitionBase
    {
        private const string Name = "dotCover Code Highlighter (Covered)";

        [Export, Name(Name), BaseDefinition("formal language")]
        [UsedImplicitly]
        internal ClassificationTypeDefinition ClassificationTypeDefinition;

        /// <summary>
        /// Same color string as the Covered by Successful Tests code highlighter.
        /// </summary>
        public CoveredCodeHighlighterClassificationDefinition() : base("#C5F4A6", Name)
        {
        }
    }

    [Export(typeof(EditorFormatDefinition))]
    [Name(Name)]
    [ClassificationType(ClassificationTypeNames = Name)]
    [DisplayName(Name)]
    [UserVisible(true)]
    [Order(After = "MelbeTra Highlight Priority", Before = "MelbeTra Top Priority")]
    [UsedImplicitly]
    internal class CoveredMarkerHighlighterClassificationDefinition : HighlighterClassificationDefinitionBase
    {
        private const string Name = "dotCover Code Marker (Covered)";

        [Export, Name(Name), BaseDefinition("formal language")]
        [UsedImplicitly]
        internal ClassificationTypeDefinition ClassificationTypeDefinition;

        /// <summary>
        /// Same color string as the Covered by Successful Tests marker.
        /// </summary>
        public CoveredMarkerHighlighterClassificationDefinition() : base("#7FEC38", Name)
        {
        }
    }

    [Export(typeof(EditorFormatDefinition))]
    [Name(Name)]
    [ClassificationType(ClassificationTypeNames = Name)]
    [DisplayName(Name)]
    [UserVisible(true)]
    [Order(After = "MelbeTra Highlight Priority", Before = "MelbeTra Top Priority")]
    [UsedImplicitly]
    internal class CoveredBySuccessfulTestsCodeHighlighterClassificationDefinition : HighlighterClassificationDefinitionBase
    {
        private const string Name = "dotCover Code Highlighter (Covered by Successful Tests)";

        [Export, Name(Name), BaseDefinition("formal language")]
        [UsedImplicitly]
        internal ClassificationTypeDefinition ClassificationTypeDefinition;

        /// <summary>
        /// Same color as the plain Covered highlighter, so the two look alike until the user
        /// changes one.
        /// </summary>
        public CoveredBySuccessfulTestsCodeHighlighterClassificationDefinition() : base("#C5F4A6", Name)
        {
        }
    }

    [Export(typeof(EditorFormatDefinition))]
    [Name(Name)]
    [ClassificationType(ClassificationTypeNames = Name)]
    [DisplayName(Name)]
    [UserVisible(true)]
    [Order(After = "MelbeTra Highlight Priority", Before = "MelbeTra Top Priority")]
    [UsedImplicitly]
    internal class CoveredBySuccessfulTestsMarkerHighlighterClassificationDefinition : HighlighterClassificationDefinitionBase
    {
        private const string Name = "dotCover Code Marker (Covered by Successful Tests)";

        [Export, Name(Name), BaseDefinition("formal language")]
        [UsedImplicitly]
        internal ClassificationTypeDefinition ClassificationTypeDefinition;

        /// <summary>
        /// Marker variant with the same color as the plain Covered marker.
        /// </summary>
        public CoveredBySuccessfulTestsMarkerHighlighterClassificationDefinition() : base("#7FEC38", Name)
        {
        }
    }
}
