/*
 * Turns build-tree node values into tree item presentations: the item's text, its text style and
 * its status icons. The constructor registers one Present overload per node value type, and the
 * base presenter routes each node to the matching overload. The folder and project overloads let
 * base-class helpers fill in the project item first. They then restyle its text and append a build
 * icon, plus an edit marker for dirty data. The event overloads set the text and icon directly.
 * Every overload clears the images first, and every exit path writes a trace line.
 */
using System;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application.I18n;
using JetBrains.Application.Icons.Animation;
using JetBrains.Application.UI.Controls.TreeView;
using JetBrains.Application.UI.Controls.Utils;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.TreeModels;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.Tree;
using JetBrains.MelbeTra.Features.SolBuilderDuo.Src;
using JetBrains.UI.Icons;
using JetBrains.UI.RichText;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionBuilder.New
{
  internal class BuilderTreePresenter : TreeModelBrowserPresenter
  {
    /// <summary>
    /// Named after the runtime type; used only by Log, which checks the trace level itself.
    /// </summary>
    private readonly ILogger myLogger;

    public BuilderTreePresenter()
    {
      myLogger = Logger.GetLogger(GetType());

      // The method group resolves to the overload whose first parameter matches the generic type
      // argument.
      Present<SolutionEventNodeValue>(Present);
      Present<BuildEventNodeValue>(Present);
      Present<ProjectBuildNodeValue>(Present);
      Present<BuilderFolderNodeValue>(Present);
    }


    public void Present([NotNull] BuilderFolderNodeValue value,
      [NotNull] IPresentableItem item, TreeModelNode modelNode, PresentationState state)
    {
      // Clearing first means the images come only from this call: the envoy presentation and the
      // icons added below.
      item.Images.Clear();
      PresentProjectItemEnvoy(value.Envoy, item, modelNode, state);

      var presentableData = value.PresentableData.Value;
      // With no data, the item keeps whatever the envoy presentation produced, without status
      // icons.
      if (presentableData == null)
      {
        Log(item, "presentableData=null");
        return;
      }

      var buildIcon = presentableData.Icon;
      // The build icon goes in before the edit marker, so a failed, dirty folder shows the error
      // icon followed by the edit icon.
      if (buildIcon != BuildIcon.None)
        item.Images.Add(Convert(buildIcon));
      if (presentableData.Dirty)
        item.Images.Add(CommonThemedIcons.Edit.Id);

      var textStyle = presentableData.TextStyle;
      if (textStyle != TextStyle.Default)
      {
        // Restyling copies the current plain text and re-appends it with the one style. Any mixed
        // styling from the base presentation is replaced by a single style over the whole text.
        var previous = item.RichText.Clone();
        item.RichText.Clear();
        item.RichText.Append(previous.Text, textStyle);
      }

      Log(item);
    }


    public void Present([NotNull] BuildEventNodeValue value,
      [NotNull] IPresentableItem item, TreeModelNode modelNode, PresentationState state)
    {
      item.Images.Clear();

      item.RichText = value.Text.NON_LOCALIZABLE();
      item.Images.Add(value.Icon);

      Log(item);
    }


    public void Present([NotNull] SolutionEventNodeValue value,
      [NotNull] IPresentableItem item, TreeModelNode modelNode, PresentationState state)
    {
      item.Images.Clear();

      item.RichText = value.Text.NON_LOCALIZABLE();
      item.Images.Add(value.Icon);

      Log(item);
    }


    public void Present([NotNull] ProjectBuildNodeValue value,
      [NotNull] IPresentableItem item, TreeModelNode modelNode, PresentationState state)
    {
      item.Images.Clear();

      var projectBuildViewModel = value.ViewModel.Value;
      // Unlike the folder case, a missing view model or missing data blanks the text before
      // returning, leaving an empty label with no icons.
      if (projectBuildViewModel == null)
      {
        item.RichText = string.Empty;
        Log(item, "stateViewModel=null");
        return;
      }

      var data = projectBuildViewModel.ViewModelData.Value;
      if (data == null)
      {
        item.RichText = string.Empty;
        Log(item, "data=null");
        return;
      }

      // The project presentation runs before the restyle so that the restyle applies to the text
      // it produced. Status icons follow any images it added.
      PresentProjectItem(projectBuildViewModel.Project, item, modelNode, state);

      var textStyle = data.TextStyle;
      if (textStyle != TextStyle.Default)
      {
        var previous = item.RichText.Clone();
        item.RichText.Clear();
        item.RichText.Append(previous.Text, textStyle);
      }

      var buildIcon = data.Icon;
      if (buildIcon != BuildIcon.None)
        item.Images.Add(Convert(buildIcon));
      if (data.Dirty)
        item.Images.Add(CommonThemedIcons.Edit.Id);

      Log(item);
    }


    /// <summary>
    /// None has no case and would throw, so both callers check for None before converting.
    /// </summary>
    private IconId Convert(BuildIcon buildIcon)
    {
      switch (buildIcon)
      {
        case BuildIcon.Running: return IconsStorage.Running;
        case BuildIcon.Green: return IconsStorage.Green;
          case BuildIcon.Failed: return IconsStorage.Failed;
        case BuildIcon.Warnings: return IconsStorage.Warnings;
        case BuildIcon.Skipped: return IconsStorage.Skipped;
        case BuildIcon.SkippedDisabled: return IconsStorage.SkippedDisabled;
        case BuildIcon.White: return IconsStorage.White;
        case BuildIcon.Gray: return IconsStorage.Gray;
        case BuildIcon.Black: return IconsStorage.Black;
        case BuildIcon.GrayToSkip: return IconsStorage.GrayToSkip;
        case BuildIcon.GrayToBuild: return IconsStorage.GrayToBuild;
        case BuildIcon.RunningWithErrors: return IconsStorage.RunningWithErrors;
        case BuildIcon.RunningWithWarnings: return IconsStorage.RunningWithWarnings;

        default: throw new ArgumentOutOfRangeException(nameof(buildIcon), buildIcon, null);
      }
    }


    private void Log([NotNull] IPresentableItem item, [CanBeNull] string suffix = null)
    {
      // Returning early skips building the string when tracing is off.
      if (!myLogger.IsTraceEnabled())
        return;

      // The trace line is the text, then each icon, then the suffix if it is not blank, for
      // example the node text followed by "data=null".
      var builder = new StringBuilder();
      builder.Append(item.RichText);

      foreach (var preparedImage in item.Images)
        builder.Append(" " + preparedImage.Icon);

      if (!string.IsNullOrWhiteSpace(suffix))
        builder.Append(" " + suffix);

      myLogger.Trace(builder.ToString());
    }


    /// <summary>
    /// Several states share one icon: Green, Skipped, SkippedDisabled and GrayToSkip all use the
    /// success icon, and White, Gray, Black and GrayToBuild all use the question icon. The three
    /// running states wrap their own build icon in RotatedIconId.
    /// </summary>
    private static class IconsStorage
    {
      public static readonly IconId Running = new RotatedIconId(SolBuilderDuoThemedIcons.SolBuilderDuoRunningBuild.Id);
      public static readonly IconId Green = CommonThemedIcons.Success.Id;
      public static readonly IconId Failed = CommonThemedIcons.Error.Id;
      public static readonly IconId Warnings = CommonThemedIcons.Warning.Id;
      public static readonly IconId Skipped = CommonThemedIcons.Success.Id;
      public static readonly IconId SkippedDisabled = CommonThemedIcons.Success.Id;
      public static readonly IconId White = CommonThemedIcons.Question.Id;
      public static readonly IconId Gray = CommonThemedIcons.Question.Id;
      public static readonly IconId Black = CommonThemedIcons.Question.Id;
      public static readonly IconId GrayToSkip = CommonThemedIcons.Success.Id;
      public static readonly IconId GrayToBuild = CommonThemedIcons.Question.Id;
      public static readonly IconId RunningWithErrors = new RotatedIconId(SolBuilderDuoThemedIcons.SolBuilderDuoRunningBuildError.Id);
      public static readonly IconId RunningWithWarnings = new RotatedIconId(SolBuilderDuoThemedIcons.SolBuilderDuoRunningBuildWarning.Id);
    }
  }
}
