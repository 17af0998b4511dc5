/*
 * An options page under the dotCover parent that binds ContinuousTestingSettings entries to
 * controls. These are a checkbox for the status bar indicator, a radio group choosing whether
 * tests start on build or on save, and a radio group for the shadow-copy scope followed by an
 * indented note. In internal mode it also adds a header and a checkbox for Psi-based change
 * detection. Controls appear in the order the constructor adds them.
 */
using JetBrains.Annotations;
using JetBrains.Application.Environment.Helpers;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.ContinuousTesting.Settings;

using JetBrains.dotCover.Vs.Presentation.Resources;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.Vs.Presentation.UnitTesting.ContinuousTesting.Options
{
  [OptionsPage(PageId, "Continuous Testing", typeof (ContinuousTestingPrivateThemedIcons.ContinuousTesting),
    ParentId = "dotCover", Sequence = 1, HelpKeyword = "Reference__Options__dotCover__Continuous_Testing")]
  public class ContinuousTestingOptionsPage : CustomSimpleOptionsPage
  {
    /// <summary>
    /// The attribute uses this id for the page, and the constant is public so other code can refer
    /// to the page by it.
    /// </summary>
    public const string PageId = "dotCoverContinuousTesting";

    const string ShadowCopyingNote =
      "Shadow-copying allows rebuilding unit test assemblies in the background. Note that the work of the Shadow-copy option is guaranteed only for NUnit and xUnit.net. All other unit testing frameworks use shadow-copying at their discretion depending on a plugin implementation.";

    public ContinuousTestingOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext, ProductConfigurations productConfigurations)
      : base(lifetime, optionsSettingsSmartContext)
    {
      AddBoolOption<ContinuousTestingSettings, bool>(s => s.ShowStatusBarIndicator, (RichText) "Show continuous testing indicator on the status bar");
      // Each RadioOptionPoint pairs a stored enum value with the label shown for it.
      AddRadioOption((ContinuousTestingSettings s) => s.TriggerMode, "Automatically start tests in continuous testing sessions on:", null,
        new RadioOptionPoint(ContinuousTestingTriggerMode.Build, "Build"), new RadioOptionPoint(ContinuousTestingTriggerMode.Save, "Save"));
      // False copies only assemblies and symbol files; true copies every file from the folder the
      // tests start in.
      AddRadioOption((ContinuousTestingSettings s) => s.ShadowCopyAllFiles, "Shadow-copy:", null,
        new RadioOptionPoint(false, "Assemblies and symbol files"), new RadioOptionPoint(true, "All files from tests start folder"));
      var noteId = AddText(ShadowCopyingNote);
      // Indent level 1 sets the note, added right after the shadow-copy group, beneath that group.
      this.SetIndent(noteId, 1);
      // Outside internal mode the Psi-based detection setting has no control on this page.
      if (productConfigurations.IsInternalMode())
      {
        AddHeader("Internal Options");
        AddBoolOption<ContinuousTestingSettings, bool>(s => s.UsePsiBasedChangesDetection, (RichText)"Use Psi-based changes detection");
      }
    }
  }
}
