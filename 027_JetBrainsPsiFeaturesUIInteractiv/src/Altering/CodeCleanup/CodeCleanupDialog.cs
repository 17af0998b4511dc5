/*
 * Shows a modal WinForms dialog in which the user picks a code cleanup profile for a given scope.
 * The constructor first derives the title, the description and the multi-file flag from the files
 * collector, then builds the header, footer and content rows inside one table panel, then applies
 * the color theme. Selecting a profile rebuilds a details view from the cleanup modules whose
 * language matches the collected files, and it enables or disables Run. The caller reads
 * SelectedProfile and UseSelectedProfileAsSilent after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Settings;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Components.Fonts;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Help;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.MelbeTra.Feature.Services.CodeCleanup;
using JetBrains.MelbeTra.Features.Altering.CodeCleanup;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.Components;
using JetBrains.UI.Controls;
using JetBrains.UI.Controls.Utils;
using JetBrains.UI.RichText;
using JetBrains.Util;
using Label = System.Windows.Forms.Label;
using Button = System.Windows.Forms.Button;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Altering.CodeCleanup
{
  public class CodeCleanupDialog : Form
  {
    /// <summary>
    /// Used for theming and to construct the rich-text labels and bordered panels.
    /// </summary>
    [NotNull] private readonly IUIApplication myEnvironment;
    /// <summary>
    /// Store from which profiles and the recently used profile are read. Both the list and
    /// SelectedProfile query through this store, so they must see the same profile names.
    /// </summary>
    [NotNull] private readonly IContextBoundSettingsStore myStore;
    [NotNull] private readonly CodeCleanupSettingsComponent myCodeCleanupSettings;
    /// <summary>
    /// Languages of the files in scope. The details view uses them to hide modules of other
    /// languages and to decide whether to show per-language headings.
    /// </summary>
    [NotNull] private readonly HashSet<PsiLanguageType> myLanguageTypes;
    [NotNull] private readonly ISolution mySolution;
    
    [NotNull] private TableLayoutPanel myContentPanel;
    [NotNull] private Button myRunButton;
    [NotNull] private CheckBox myOpenFilesCheckbox;
    [NotNull] private BorderedPanel myButtonPanel;

    [NotNull] private string myTitle;
    [NotNull] private string myDescription;
    /// <summary>
    /// Starts true. InitializeDescription clears it for the Selection and SingleFile scopes, which
    /// hides the open-files checkbox in the footer.
    /// </summary>
    private bool myMultipleFiles = true;
    private ListBox myProfilesListBox;
    private CheckBox mySilentProfileCheckBox;
    private RichTextLabel mySelectedProfileDescriptionLabel;

    public CodeCleanupDialog([NotNull] IUIApplication environment,
      [NotNull] CodeCleanupFilesCollector collector,
      bool isSilentCleanup,
      [NotNull] IContextBoundSettingsStore store,
      [NotNull] CodeCleanupSettingsComponent codeCleanupSettings,
      [NotNull] IWindowBranding windowBranding,
      [NotNull] HelpSystem helpSystem)
    {
      myEnvironment = environment;
      myStore = store;
      myCodeCleanupSettings = codeCleanupSettings;

      mySolution = collector.Solution;
      myLanguageTypes = collector.GetLanguages();

      // This must run before the layout methods, because the header reads myTitle and
      // myDescription, and the footer reads myMultipleFiles.
      InitializeDescription(collector);

      // The order matters here. InitializeLayout creates myContentPanel, which every later step
      // adds to. InitializeFooter must run before InitializeContent, because InitializeContent
      // fills the list, and the selection handler then sets myRunButton.Enabled.
      using (new LayoutSuspender(this))
      {
        InitializeForm();
        InitializeLayout();
        InitializeHeader();
        InitializeFooter();
        InitializeContent(isSilentCleanup);

        Shell.Instance.GetComponent<FontsManager>().AllowFormAutoScaling(this);
      }

      // This runs after construction, because it needs myOpenFilesCheckbox and myButtonPanel to
      // exist.
      ApplyColorTheme();

      // Re-applies footer colors whenever the theme changes, for a lifetime defined from this
      // form.
      environment.Theming.ColorThemeChanged.Advise(DataFlowEx.DefineWinFormsLifetime(this), x =>
        {
          ApplyColorTheme();
        });

      windowBranding.SetIconAndHelp(this, helpSystem, "Reference__Code_Cleanup");
    }

    [NotNull]
    private Color FooterBackground
    {
      get { return myEnvironment.Theming.GetCurrentColorTheme().GetGDIColor(ThemeColor.DialogFooterBackground); }
    }

    [NotNull]
    private Color FooterForeground
    {
      get { return myEnvironment.Theming.GetCurrentColorTheme().GetGDIColor(ThemeColor.DialogFooterForeground); }
    }

    /// <summary>
    /// Only the footer controls follow the current theme. The header uses fixed system colors.
    /// Invalidate(true) repaints the child controls too.
    /// </summary>
    private void ApplyColorTheme()
    {
      myOpenFilesCheckbox.BackColor = FooterBackground;
      myOpenFilesCheckbox.ForeColor = FooterForeground;
      myButtonPanel.FillColor = FooterBackground;

      Invalidate(true);
    }

    /// <summary>
    /// Builds the header text from the action scope. For example, SingleFile on a file whose
    /// location name is Foo.cs yields the title "Clean up code in file Foo.cs". A Directory scope
    /// names the project when the item is a project, and names the folder otherwise.
    /// </summary>
    private void InitializeDescription([NotNull] CodeCleanupFilesCollector collector)
    {
      string scopeText;
      switch (collector.GetActionScope())
      {
        case ActionScope.Selection:
          scopeText = "selection";
          myMultipleFiles = false;
          break;

        case ActionScope.SingleFile:
          scopeText = "file " + collector.ProjectItem.Location.Name;
          myMultipleFiles = false;
          break;

        case ActionScope.SelectedFiles:
          scopeText = "selected files";
          break;

        case ActionScope.Directory:
          var projectOrFolder = collector.ProjectItem.Kind == ProjectItemKind.PROJECT
            ? "project " + collector.ProjectItem.Name
            : "folder " + collector.ProjectItem.Location.Name;
          scopeText = projectOrFolder;
          break;

        case ActionScope.WholeSolution:
          scopeText = "solution " + collector.Solution.Name;
          break;

        default:
          // Any scope value not listed above is rejected, so myTitle is always set when
          // construction succeeds.
          throw new ArgumentOutOfRangeException(collector.GetActionScope().ToString());
      }

      myTitle = "Clean up code in " + scopeText;
      myDescription = "Search for cosmetic code issues specified in selected profile, " +
                      "and clean them up to reduce code noise and improve formatting.";
    }

    private void InitializeForm()
    {
      Text = "Code Cleanup";
      Name = "Code Cleanup Dialog";

      MaximizeBox = false;
      MinimizeBox = false;

      Margin = Padding.Empty;
      Padding = Padding.Empty;

      FormBorderStyle = FormBorderStyle.Sizable;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(557, 431);
      AutoScaleDimensions = new SizeF(6F, 13F);
      // Scaling comes from FontsManager.AllowFormAutoScaling in the constructor, not from the
      // form's own AutoScaleMode.
      AutoScaleMode = AutoScaleMode.None;
    }

    /// <summary>
    /// Creates the four-row grid: row 0 holds the header, row 1 holds the profiles area and takes
    /// all remaining height, row 2 holds the edit/silent buttons row, and row 3 holds the footer.
    /// All rows except row 1 size to their content.
    /// </summary>
    private void InitializeLayout()
    {
      myContentPanel = new TableLayoutPanel
      {
        AutoSizeMode = AutoSizeMode.GrowAndShrink,
        Margin = Padding.Empty,
        Padding = Padding.Empty,
        Dock = DockStyle.Fill,
        TabIndex = 0
      };

      myContentPanel.ColumnStyles.Insert(0, new ColumnStyle(SizeType.Percent, 100));
      myContentPanel.RowStyles.Insert(0, new RowStyle(SizeType.AutoSize));
      myContentPanel.RowStyles.Insert(1, new RowStyle(SizeType.Percent, 100));
      myContentPanel.RowStyles.Insert(2, new RowStyle(SizeType.AutoSize));
      myContentPanel.RowStyles.Insert(3, new RowStyle(SizeType.AutoSize));

      Controls.Add(myContentPanel);
    }

    /// <summary>
    /// Builds row 1, with the profile list on the left and the details on the right, and row 2,
    /// with Edit Profiles and the silent checkbox. It then fills the list, which triggers the first
    /// details rendering.
    /// </summary>
    private void InitializeContent(bool silectCleanup)
    {
      var innerContentPanel = new SplitContainer
      {
        TabIndex = 0,
        Margin = new Padding(14, 14, 14, 6),
        Padding = Padding.Empty,
        Dock = DockStyle.Fill,
        Panel1 = { Padding = new Padding(0, 0, 3, 3) },
        Panel2 = { Padding = new Padding(3, 0, 0, 3)},
      };

      var profilesLabel = new Label
      {
        TabStop = false,
        Text = @"Available Profiles",
        TextAlign = ContentAlignment.TopLeft,
        Dock = DockStyle.Top,
        AutoSize = true,
        Margin = new Padding(0, 0, 0, 6)
      };

      var profileDetailsLabel = new Label
      {
        TabStop = false,
        Text = "Selected Profile Details",
        TextAlign = ContentAlignment.TopLeft,
        Dock = DockStyle.Top,
        AutoSize = true,
        Margin = new Padding(0, 0, 0, 6)
      };

      myProfilesListBox = new ListBox
      {
        TabIndex = 0,
        FormattingEnabled = true,
        IntegralHeight = false,
        Dock = DockStyle.Fill
      };
      myProfilesListBox.SelectedIndexChanged += ProfilesListBox_OnSelectedIndexChanged;

      var selectedProfilePanel = new Panel
      {
        TabStop = false,
        AutoSize = true,
        Margin = new Padding(3, 3, 3, 3),
        Padding = new Padding(1),
        Dock = DockStyle.Fill,
        AutoScroll = true,
        BorderStyle = BorderStyle.FixedSingle
      };
      mySelectedProfileDescriptionLabel = new RichTextLabel(myEnvironment)
      {
        Dock = DockStyle.Top,
      };

      selectedProfilePanel.Controls.Add(mySelectedProfileDescriptionLabel);

      // The fill-docked control is added before the top-docked label in each panel. WinForms docks
      // later-added controls first, so the label takes the top and the list or the details panel
      // fills the rest.
      innerContentPanel.Panel1.Controls.Add(myProfilesListBox);
      innerContentPanel.Panel1.Controls.Add(profilesLabel);
      innerContentPanel.Panel2.Controls.Add(selectedProfilePanel);
      innerContentPanel.Panel2.Controls.Add(profileDetailsLabel);

      var buttonsPanel = new TableLayoutPanel
      {
        TabIndex = 1,
        AutoSize = true,
        AutoSizeMode = AutoSizeMode.GrowAndShrink,
        Margin = Padding.Empty,
        Padding = Padding.Empty,
        Dock = DockStyle.Bottom,
      };
      buttonsPanel.ColumnStyles.Insert(0, new ColumnStyle(SizeType.AutoSize));
      buttonsPanel.ColumnStyles.Insert(1, new ColumnStyle(SizeType.Percent, 100));
      buttonsPanel.RowStyles.Insert(0, new RowStyle(SizeType.AutoSize));


      var editButton = new Button
      {
        TabIndex = 1,
        Text = @"&Edit Profiles",
        Margin = new Padding(14, 0, 0, 6),
        Size = new Size(120, 22)
      };
      editButton.Click += OnEditProfilesClick;
      buttonsPanel.Controls.Add(editButton, 0, 0);

      mySilentProfileCheckBox = new CheckBox
        {
          Text = @"Use selected profile with &silent cleanup",
          TabIndex = 2,
          AutoSize = true,
          Dock = DockStyle.Fill,
          Margin = new Padding(14, 0, 14, 6)
        };

      // When hidden, the checkbox still exists and stays unchecked, so UseSelectedProfileAsSilent
      // returns false unless the user could see it.
      if (!silectCleanup)
      {
        mySilentProfileCheckBox.Visible = false;
      }
      
      buttonsPanel.Controls.Add(mySilentProfileCheckBox, 1, 0);

      myContentPanel.Controls.Add(innerContentPanel, 0, 1);
      myContentPanel.Controls.Add(buttonsPanel, 0, 2);
      // Preselects the recently used profile by name. With no recent profile, null is passed, and
      // FillProfilesList falls back to the first entry.
      FillProfilesList(myCodeCleanupSettings.GetRecentlyUsedProfile(myStore) == null ? null : myCodeCleanupSettings.GetRecentlyUsedProfile(myStore).Name);
    }

    private void InitializeHeader()
    {
      var headerPanel = new BorderedPanel(myEnvironment)
      {
        Dock = DockStyle.Fill,
        FillColor = SystemColors.ControlLightLight,
        BorderColor = SystemColors.ControlDark,
        BorderWidth = new System.Windows.Thickness(0, 0, 0, 1),
        Margin = Padding.Empty,
        Padding = new Padding(5),
        TabStop = false,
        AutoSize = true
      };

      // The title is shown in bold at the top. The description below is indented 30 pixels.
      headerPanel.Controls.Add(new RichTextLabel(myEnvironment)
      {
        AutoSize = true,
        Dock = DockStyle.Top,
        BackColor = SystemColors.ControlLightLight,
        Margin = Padding.Empty,
        Padding = Padding.Empty,
        TabStop = false
      }.With(x => x.RichTextBlock.Add(new RichText(myTitle, new TextStyle(FontStyle.Bold)))));

      headerPanel.Controls.Add(new RichTextLabel(myEnvironment)
      {
        AutoSize = true,
        Dock = DockStyle.Fill,
        BackColor = SystemColors.ControlLightLight,
        Margin = new Padding(30, 6, 0, 0),
        Padding = Padding.Empty,
        TabStop = false
      }.With(x => x.RichTextBlock.Add(myDescription)));

      myContentPanel.Controls.Add(headerPanel, 0, 0);
    }

    /// <summary>
    /// Builds row 3: the open-files checkbox, then Run and Close on the right.
    /// </summary>
    private void InitializeFooter()
    {
      var buttonSize = new Size(75, 23);
      myRunButton = new Button
      {
        TabIndex = 2,
        Text = @"Run",
        Name = "Run",
        DialogResult = DialogResult.OK,
        Margin = new Padding(3, 8, 3, 6),
        Size = buttonSize
      };

      var cancelButton = new Button
      {
        TabIndex = 3,
        Text = @"Close",
        Name = "Close",
        DialogResult = DialogResult.Cancel,
        Margin = new Padding(3, 8, 14, 6),
        Size = buttonSize
      };
      var documentSettings = Shell.Instance.GetComponent<DocumentSettings>();
      // Hidden for selection and single-file scopes. Its initial state is read from the solution's
      // document settings.
      myOpenFilesCheckbox = new CheckBox
      {
        TabIndex = 1,
        Text = @"To enable Undo, open all files with changes for editing",
        Name = "OpenFilesCheckbox",
        Margin = new Padding(14, 8, 3, 6),
        Visible = myMultipleFiles,
        TextAlign = ContentAlignment.MiddleLeft,
        Dock = DockStyle.Fill,
        Checked = documentSettings.GetOpenDocumentAfterModification(mySolution.GetSettingsStore())
      };
      // Writes the setting back as soon as the box is toggled, independent of whether the dialog
      // ends with Run or Close.
      myOpenFilesCheckbox.CheckedChanged += (a, b) => documentSettings.SetOpenDocumentAfterModification(
        mySolution.GetSettingsStore(), myOpenFilesCheckbox.Checked);

      myButtonPanel = new BorderedPanel(myEnvironment)
      {
        AutoSize = true,
        BorderColor = SystemColors.ControlDark,
        BorderWidth = new System.Windows.Thickness(0, 1, 0, 0),
        Margin = Padding.Empty,
        Padding = Padding.Empty,
        Dock = DockStyle.Fill
      }.With(x =>
      {
        x.RowStyles.Insert(0, new RowStyle(SizeType.AutoSize));
        x.ColumnStyles.Insert(0, new ColumnStyle(SizeType.Percent, 100));
        x.ColumnStyles.Insert(1, new ColumnStyle(SizeType.AutoSize));
        x.ColumnStyles.Insert(2, new ColumnStyle(SizeType.AutoSize));

        x.Controls.Add(myOpenFilesCheckbox, 0, 0);
        x.Controls.Add(myRunButton, 1, 0);
        x.Controls.Add(cancelButton, 2, 0);

        // Enter triggers Run, which returns DialogResult.OK. Escape triggers Close, which returns
        // DialogResult.Cancel.
        CancelButton = cancelButton;
        AcceptButton = myRunButton;
      });

      myContentPanel.Controls.Add(myButtonPanel, 0, 3);
    }

    /// <summary>
    /// Resolves the selected list entry back to a profile by matching names against a fresh query
    /// of the store. If two profiles share a name, the first one wins. With nothing selected, the
    /// result is null.
    /// </summary>
    [CanBeNull]
    public CodeCleanupProfile SelectedProfile
    {
      get
      {
        foreach (var profile in myCodeCleanupSettings.GetProfiles(myStore))
        {
          if (profile.Name == (string)myProfilesListBox.SelectedItem)
          {
            return profile;
          }
        }

        return null;
      }
    }

    public bool UseSelectedProfileAsSilent
    {
      get
      {
        return mySilentProfileCheckBox.Checked;
      }
    }

    /// <summary>
    /// Rebuilds the list from the store's profiles. If several profiles carry the requested name,
    /// the last one matched stays selected. If none matches, the first entry is selected.
    /// </summary>
    private void FillProfilesList([CanBeNull] string selectedProfileName)
    {
      myProfilesListBox.Items.Clear();
      foreach (var profile in myCodeCleanupSettings.GetProfiles(myStore))
      {
        var profileItemIndex = myProfilesListBox.Items.Add(profile.Name);

        if (selectedProfileName == profile.Name)
        {
          myProfilesListBox.SelectedIndex = profileItemIndex;
        }
      }

      if (myProfilesListBox.SelectedIndex < 0)
      {
        myProfilesListBox.SelectedIndex = 0;
      }

      // The handler is called directly so the details and button states are refreshed even when
      // the selection assignments above raised no change event. The handler may therefore run
      // twice, which is harmless because it recomputes everything.
      ProfilesListBox_OnSelectedIndexChanged(this, EventArgs.Empty);
    }

    private void ProfilesListBox_OnSelectedIndexChanged(object sender, EventArgs e)
    {
      var profile = SelectedProfile;
      // With no resolvable profile, the details are cleared and Run is disabled, so the dialog
      // cannot return OK without a profile.
      if (profile == null)
      {
        mySelectedProfileDescriptionLabel.Text = string.Empty;
        mySilentProfileCheckBox.Enabled = false;
        myRunButton.Enabled = false;
        return;
      }

      // Groups every module that has a known language under that language. Modules with a null or
      // unknown language type never appear in the details.
      var languageDependentOptions = new OneToListMap<PsiLanguageType, ICodeCleanupModule>();
      foreach (var module in myCodeCleanupSettings.Modules.Where(m => !m.LanguageType.IsNullOrUnknown()))
      {
        languageDependentOptions.AddValue(module.LanguageType, module);
      }

      var res = new RichTextBlock();
      foreach (var moduleLanguage in languageDependentOptions.Keys)
      {
        // Skips a module language when no language of the collected files matches it.
        if (myLanguageTypes.All(fileLanguage => !fileLanguage.IsLanguage(moduleLanguage)))
          continue;

        var optionOffset = " ";
        // Headings appear only when the scope spans several languages and this language has at
        // least one descriptor. For example, with C# and VB files in scope, each language gets a
        // bold heading, and its options are indented by two spaces instead of one.
        if (myLanguageTypes.Count > 1)
        {
          if (languageDependentOptions[moduleLanguage].SelectMany(x => x.Descriptors).Any())
          {
            res.Add(new RichText(moduleLanguage.PresentableName, new TextStyle(FontStyle.Bold)));
            optionOffset = "  ";
          }
        }
          
        foreach (var module in languageDependentOptions[moduleLanguage])
        {
          foreach (var descriptor in module.Descriptors)
          {
            // Each line reads as "display name: value", with the value as presented for the
            // selected profile, shown in blue.
            var moduleDescription = new RichText(optionOffset + GetDisplayName(descriptor) + ": ");
            moduleDescription.Append(descriptor.Present(profile),
              new TextStyle(FontStyle.Regular, Color.Blue));

            res.Add(moduleDescription);
          }
        }
      }

      // The whole block is replaced at once, so details from a previously selected profile do not
      // remain.
      mySelectedProfileDescriptionLabel.RichTextBlock = res;

      mySilentProfileCheckBox.Enabled = true;
      myRunButton.Enabled = true;
    }

    /// <summary>
    /// Uses the DisplayNameAttribute declared directly on the descriptor's runtime type, because
    /// inherited attributes are not searched. If exactly one is found, its text is used; otherwise
    /// the descriptor's Name is returned.
    /// </summary>
    [NotNull]
    private static string GetDisplayName([NotNull] CodeCleanupOptionDescriptor descriptor)
    {
      var attributes = (DisplayNameAttribute[])descriptor.GetType().GetCustomAttributes(typeof(DisplayNameAttribute), false);
      if (attributes.Length == 1)
      {
        return attributes[0].DisplayName;
      }

      return descriptor.Name;
    }

    /// <summary>
    /// The dialog closes before the options page is shown modally. Any edits made there are
    /// therefore not reflected in this dialog's profile list.
    /// </summary>
    private void OnEditProfilesClick([CanBeNull] object sender, [NotNull] EventArgs e)
    {
      Close();
      Shell.Instance.GetComponent<OptionsManager>().ShowOptionsModal("CodeCleanupX");
    }
  }
}
