/*
 * Fixed palette of ten build-state colors that ProjectStateColorHolder uses when the theme is
 * dark, set once in the constructor and exposed as read-only properties.
 */
using System.Windows.Media;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder;

[SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
public class DarkProjectStateColorsResources : IProjectStateColorsResources
{
    public DarkProjectStateColorsResources()
    {
        // FromRgb gives fully opaque colors, and none of these values change after construction;
        // SkippedDisabled and Gray share the same grey, 133,133,133.
        Green = Color.FromRgb(84, 184, 102);
        Failed = Color.FromRgb(184, 100, 70);
        Warnings = Color.FromRgb(224, 211, 93);
        Skipped = Color.FromRgb(133, 162, 199);
        SkippedDisabled = Color.FromRgb(133, 133, 133);
        White = Color.FromRgb(184, 184, 184);
        Gray = Color.FromRgb(133, 133, 133);
        Black = Color.FromRgb(79, 79, 79);
        GrayToSkip = Color.FromRgb(117, 108, 189);
        GrayToBuild = Color.FromRgb(88, 78, 153);
    }

    /// <summary>
    /// Each property name matches a property on ProjectStateColorHolder, which copies these values
    /// across one by one.
    /// </summary>
    public Color Green { get; }
    public Color Failed { get; }
    public Color Warnings { get; }
    public Color Skipped { get; }
    public Color SkippedDisabled { get; }
    public Color White { get; }
    public Color Gray { get; }
    public Color Black { get; }
    public Color GrayToSkip { get; }
    public Color GrayToBuild { get; }
}
