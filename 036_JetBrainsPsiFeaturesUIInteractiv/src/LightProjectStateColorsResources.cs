/*
 * Fixed palette of ten build-state colors that ProjectStateColorHolder uses when the theme is not
 * dark, set once in the constructor and exposed as read-only properties.
 */
using System.Windows.Media;
using JetBrains.Application.Parts;
using JetBrains.ProjectModel;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder;

[SolutionComponent(Instantiation.DemandAnyThreadUnsafe)]
public class LightProjectStateColorsResources : IProjectStateColorsResources
{
    public LightProjectStateColorsResources()
    {
        // FromRgb gives fully opaque colors that never change after construction; SkippedDisabled
        // and Gray share the same grey, 191,191,191.
        Green = Color.FromRgb(70, 230, 100);
        Failed = Color.FromRgb(255, 139, 97);
        Warnings = Color.FromRgb(255, 255, 145);
        Skipped = Color.FromRgb(202, 225, 255);
        SkippedDisabled = Color.FromRgb(191, 191, 191);
        White = Color.FromRgb(233, 233, 233);
        Gray = Color.FromRgb(191, 191, 191);
        Black = Color.FromRgb(130, 130, 130);
        GrayToSkip = Color.FromRgb(186, 181, 224);
        GrayToBuild = Color.FromRgb(144, 137, 204);
    }

    /// <summary>
    /// Each property name matches a property on ProjectStateColorHolder, which copies these values
    /// across when the theme is light.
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
