/*
 * Keeps the current build-state colors as observable properties that follow the color theme. The
 * constructor gets a dark-theme flag from the theme manager, subscribes to its changes for the
 * given lifetime and applies colors once right away. Each application picks the dark or light
 * palette, copies all ten colors into the properties and then fires ThemeChanged. Consumers can
 * watch single properties or wait for ThemeChanged after a full switch.
 */
using System.Windows.Media;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.Lifetimes;
using JetBrains.Application.Parts;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder;

[SolutionComponent(Instantiation.DemandAnyThreadSafe)]
public class ProjectStateColorHolder
{
    /// <summary>
    /// Fired once per ApplyColors call, after every color property has been updated.
    /// </summary>
    public ISimpleSignal ThemeChanged { get; } = new SimpleSignal("ProjectStateColorHolder::ThemeChanged");
    public IProperty<Color> Green { get; } = new Property<Color>(nameof(Green));
    public IProperty<Color> Failed { get; } = new Property<Color>(nameof(Failed));
    public IProperty<Color> Warnings { get; } = new Property<Color>(nameof(Warnings));
    public IProperty<Color> Skipped { get; } = new Property<Color>(nameof(Skipped));
    public IProperty<Color> SkippedDisabled { get; } = new Property<Color>(nameof(SkippedDisabled));
    public IProperty<Color> White { get; } = new Property<Color>(nameof(White));
    public IProperty<Color> Gray { get; } = new Property<Color>(nameof(Gray));
    public IProperty<Color> Black { get; } = new Property<Color>(nameof(Black));
    public IProperty<Color> GrayToSkip { get; } = new Property<Color>(nameof(GrayToSkip));
    public IProperty<Color> GrayToBuild { get; } = new Property<Color>(nameof(GrayToBuild));

    private readonly LightProjectStateColorsResources myLightProjectStateColorsResources;
    private readonly DarkProjectStateColorsResources myDarkProjectStateColorsResources;
    /// <summary>
    /// Live flag from the theme manager, kept so that each ApplyColors call reads its current
    /// value.
    /// </summary>
    private readonly IProperty<bool> myIsDarkTheme;

    public ProjectStateColorHolder(Lifetime lt,
        IColorThemeManager colorThemeManager,
        LightProjectStateColorsResources lightProjectStateColorsResources,
        DarkProjectStateColorsResources darkProjectStateColorsResources)
    {
        myLightProjectStateColorsResources = lightProjectStateColorsResources;
        myDarkProjectStateColorsResources = darkProjectStateColorsResources;
        myIsDarkTheme = colorThemeManager.IsDarkTheme();
        // The subscription ends when lt terminates, and after that theme switches stop updating
        // the colors.
        myIsDarkTheme.Change.Advise_HasNew(lt, ApplyColors);
        // The direct call fills the properties at construction, not only after the first theme
        // change.
        ApplyColors();
    }

    private void ApplyColors()
    {
        // True selects the dark palette; for example, a dark theme makes Green 84,184,102 instead
        // of 70,230,100.
        IProjectStateColorsResources colorsResources = myIsDarkTheme.Value ? myDarkProjectStateColorsResources : myLightProjectStateColorsResources;
        Green.Value = colorsResources.Green;
        Failed.Value = colorsResources.Failed;
        Warnings.Value = colorsResources.Warnings;
        Skipped.Value = colorsResources.Skipped;
        SkippedDisabled.Value = colorsResources.SkippedDisabled;
        White.Value = colorsResources.White;
        Gray.Value = colorsResources.Gray;
        Black.Value = colorsResources.Black;
        GrayToSkip.Value = colorsResources.GrayToSkip;
        GrayToBuild.Value = colorsResources.GrayToBuild;
        // Fired last, so a listener that reacts here sees the whole new palette rather than a
        // half-switched one.
        ThemeChanged.Fire();
    }
}
