/*
 * Hosts the WinForms page where a user sets up an extract-method refactoring: the method name,
 * whether it is static, the return value, the parameter order, the visibility and a live preview.
 * The constructor reads the initial values from an IExtractMethod model into the controls. After
 * that, each control's change handler writes straight back into that model through the shell's
 * reentrancy guard and then rebuilds the preview from the model. A child VbParametersListControl
 * owns the parameter grid and reports edits and focus moves through events. Commit only pushes the
 * chosen visibility, because every other setting is already in the model by then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;
using JetBrains.Application.Interop.NativeHook;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Automation;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.Controls;
using JetBrains.Application.UI.Validation;
using JetBrains.Metadata.Reader.API;
using JetBrains.ProjectModel;
using JetBrains.PsiFeatures.UIInteractive.Core.Validators;
using JetBrains.MelbeTra.Feature.Services.Refactorings;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Refactorings.ExtractMethod;
using JetBrains.MelbeTra.Refactorings.Workflow;
using JetBrains.MelbeTra.Resources.Shell;
using JetBrains.UI.ActionSystem.Menu;
using JetBrains.UI.Validation;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.PsiFeatures.UIInteractive.Refactorings.CommonUI.RefactoringWindows.WinFormsControls
{
  [View((ViewKind) 2)]
  public class VbExtractMethodControl : SafeUserControl, IValidatorProvider, IView<ExtractMethodViewModel>, IView
  {
    /// <summary>
    /// Gives access to PSI services so UpdatePreview can assert that all documents are committed
    /// before it builds the preview.
    /// </summary>
    private readonly ISolution mySolution;
    /// <summary>
    /// May be null; UpdatePreview passes it to CompilationContextCookie.GetOrCreate so the preview
    /// resolves in this module context.
    /// </summary>
    private readonly IModuleReferenceResolveContext myModuleReferenceResolveContext;
    /// <summary>
    /// The shared refactoring model; every handler reads from and writes to it, and UpdatePreview
    /// renders its current state.
    /// </summary>
    private readonly IExtractMethod myExtractMethod;

    /// <summary>
    /// Created in the constructor and docked into myParametersListPanel; its events drive the move
    /// buttons, the validator and the preview.
    /// </summary>
    private readonly VbParametersListControl myParametersListControl;
    private GroupBox myGroupBox1;
    private RadioButton myPublicRadio;
    private RadioButton myInternalRadio;
    private RadioButton myProtectedRadio;
    private RadioButton myPrivateRadio;
    private readonly System.ComponentModel.IContainer components;
    private Label label1;
    /// <summary>
    /// Marks the name box for name validation; the Validators property also yields a runtime
    /// validator for the same box.
    /// </summary>
    [TextIsValidName("This isn't a valid name", ValidatorSeverity.Error)]
    private TextBox myMethodNameTextBox;
    private CheckBox myDeclareStaticCheckBox;
    private Label label2;
    private ComboBox myReturnValueCombo;
    private Panel myParametersListPanel;
    private Label label3;
    private Button myMoveUpButton;
    private Button myMoveDownButton;
    private Label label4;
    private TextBox myPreviewTextBox;
    /// <summary>
    /// The language passed to the constructor; it picks the refactorings helper, the parameter
    /// control's behaviour and the visibility captions.
    /// </summary>
    private PsiLanguageType myLanguage;
    /// <summary>
    /// One instance, built in the constructor, that the parameter-edit handler and the Validators
    /// property share.
    /// </summary>
    private readonly ExplicitlyManagedValidator myParameterNamesValidator;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Owned components are released only on the explicit-dispose path; the base class is called
      // either way.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.myMethodNameTextBox = new System.Windows.Forms.TextBox();
      this.myDeclareStaticCheckBox = new System.Windows.Forms.CheckBox();
      this.label2 = new System.Windows.Forms.Label();
      this.myReturnValueCombo = new System.Windows.Forms.ComboBox();
      this.myParametersListPanel = new System.Windows.Forms.Panel();
      this.label3 = new System.Windows.Forms.Label();
      this.myMoveUpButton = new System.Windows.Forms.Button();
      this.myMoveDownButton = new System.Windows.Forms.Button();
      this.label4 = new System.Windows.Forms.Label();
      this.myPreviewTextBox = new System.Windows.Forms.TextBox();
      this.myGroupBox1 = new System.Windows.Forms.GroupBox();
      this.myPublicRadio = new System.Windows.Forms.RadioButton();
      this.myInternalRadio = new System.Windows.Forms.RadioButton();
      this.myProtectedRadio = new System.Windows.Forms.RadioButton();
      this.myPrivateRadio = new System.Windows.Forms.RadioButton();
      this.myGroupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(4, 11);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(111, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Method na&me:";
      this.label1.Click += new System.EventHandler(this.label1_Click);
      // 
      // myMethodNameTextBox
      // 
      this.myMethodNameTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
      this.myMethodNameTextBox.Location = new System.Drawing.Point(121, 8);
      this.myMethodNameTextBox.Name = "myMethodNameTextBox";
      this.myMethodNameTextBox.Size = new System.Drawing.Size(481, 20);
      this.myMethodNameTextBox.TabIndex = 1;
      this.myMethodNameTextBox.TextChanged += new System.EventHandler(this.myMethodNameTextBox_TextChanged);
      // 
      // myDeclareStaticCheckBox
      // 
      this.myDeclareStaticCheckBox.Location = new System.Drawing.Point(121, 34);
      this.myDeclareStaticCheckBox.Name = "myDeclareStaticCheckBox";
      this.myDeclareStaticCheckBox.Size = new System.Drawing.Size(191, 17);
      this.myDeclareStaticCheckBox.TabIndex = 2;
      this.myDeclareStaticCheckBox.CheckedChanged += new System.EventHandler(this.myDeclareStaticCheckBox_CheckedChanged);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(3, 60);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(71, 13);
      this.label2.TabIndex = 3;
      this.label2.Text = "Return value:";
      // 
      // myReturnValueCombo
      // 
      this.myReturnValueCombo.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
      this.myReturnValueCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.myReturnValueCombo.Location = new System.Drawing.Point(121, 57);
      this.myReturnValueCombo.Name = "myReturnValueCombo";
      this.myReturnValueCombo.Size = new System.Drawing.Size(481, 21);
      this.myReturnValueCombo.TabIndex = 4;
      this.myReturnValueCombo.SelectedIndexChanged += new System.EventHandler(this.myReturnValueCombo_SelectedIndexChanged);
      // 
      // myParametersListPanel
      // 
      this.myParametersListPanel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
      this.myParametersListPanel.Location = new System.Drawing.Point(7, 97);
      this.myParametersListPanel.Name = "myParametersListPanel";
      this.myParametersListPanel.Size = new System.Drawing.Size(323, 131);
      this.myParametersListPanel.TabIndex = 5;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(3, 81);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(63, 13);
      this.label3.TabIndex = 6;
      this.label3.Text = "Parameters:";
      // 
      // myMoveUpButton
      // 
      this.myMoveUpButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.myMoveUpButton.Location = new System.Drawing.Point(336, 97);
      this.myMoveUpButton.Name = "myMoveUpButton";
      this.myMoveUpButton.Size = new System.Drawing.Size(75, 23);
      this.myMoveUpButton.TabIndex = 7;
      this.myMoveUpButton.Text = "Move &Up";
      this.myMoveUpButton.Click += new System.EventHandler(this.myMoveUpButton_Click);
      // 
      // myMoveDownButton
      // 
      this.myMoveDownButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.myMoveDownButton.Location = new System.Drawing.Point(336, 126);
      this.myMoveDownButton.Name = "myMoveDownButton";
      this.myMoveDownButton.Size = new System.Drawing.Size(75, 23);
      this.myMoveDownButton.TabIndex = 8;
      this.myMoveDownButton.Text = "Move &Down";
      this.myMoveDownButton.Click += new System.EventHandler(this.myMoveDownButton_Click);
      // 
      // label4
      // 
      this.label4.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(4, 264);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(48, 13);
      this.label4.TabIndex = 9;
      this.label4.Text = "Preview:";
      // 
      // myPreviewTextBox
      // 
      this.myPreviewTextBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
      this.myPreviewTextBox.Location = new System.Drawing.Point(6, 234);
      this.myPreviewTextBox.Multiline = true;
      this.myPreviewTextBox.Name = "myPreviewTextBox";
      this.myPreviewTextBox.ReadOnly = true;
      this.myPreviewTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.myPreviewTextBox.Size = new System.Drawing.Size(592, 142);
      this.myPreviewTextBox.TabIndex = 10;
      // 
      // myGroupBox1
      // 
      this.myGroupBox1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      this.myGroupBox1.Controls.Add(this.myPublicRadio);
      this.myGroupBox1.Controls.Add(this.myInternalRadio);
      this.myGroupBox1.Controls.Add(this.myProtectedRadio);
      this.myGroupBox1.Controls.Add(this.myPrivateRadio);
      this.myGroupBox1.Location = new System.Drawing.Point(418, 97);
      this.myGroupBox1.Name = "myGroupBox1";
      this.myGroupBox1.Size = new System.Drawing.Size(181, 112);
      this.myGroupBox1.TabIndex = 11;
      this.myGroupBox1.TabStop = false;
      this.myGroupBox1.Text = "&Visibility";
      // 
      // myPublicRadio
      // 
      this.myPublicRadio.Location = new System.Drawing.Point(7, 90);
      this.myPublicRadio.Name = "myPublicRadio";
      this.myPublicRadio.Size = new System.Drawing.Size(168, 17);
      this.myPublicRadio.TabIndex = 3;
      this.myPublicRadio.TabStop = true;
      this.myPublicRadio.CheckedChanged += new System.EventHandler(this.AccessibilityCheckedChanged);
      // 
      // myInternalRadio
      // 
      this.myInternalRadio.Location = new System.Drawing.Point(7, 66);
      this.myInternalRadio.Name = "myInternalRadio";
      this.myInternalRadio.Size = new System.Drawing.Size(168, 17);
      this.myInternalRadio.TabIndex = 2;
      this.myInternalRadio.TabStop = true;
      this.myInternalRadio.CheckedChanged += new System.EventHandler(this.AccessibilityCheckedChanged);
      // 
      // myProtectedRadio
      // 
      this.myProtectedRadio.Location = new System.Drawing.Point(7, 43);
      this.myProtectedRadio.Name = "myProtectedRadio";
      this.myProtectedRadio.Size = new System.Drawing.Size(168, 17);
      this.myProtectedRadio.TabIndex = 1;
      this.myProtectedRadio.TabStop = true;
      this.myProtectedRadio.CheckedChanged += new System.EventHandler(this.AccessibilityCheckedChanged);
      // 
      // myPrivateRadio
      // 
      this.myPrivateRadio.Location = new System.Drawing.Point(7, 20);
      this.myPrivateRadio.Name = "myPrivateRadio";
      this.myPrivateRadio.Size = new System.Drawing.Size(168, 17);
      this.myPrivateRadio.TabIndex = 0;
      this.myPrivateRadio.TabStop = true;
      this.myPrivateRadio.CheckedChanged += new System.EventHandler(this.AccessibilityCheckedChanged);
      // 
      // VbExtractMethodControl
      // 
      this.Controls.Add(this.myGroupBox1);
      this.Controls.Add(this.myPreviewTextBox);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.myMoveDownButton);
      this.Controls.Add(this.myMoveUpButton);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.myParametersListPanel);
      this.Controls.Add(this.myReturnValueCombo);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.myDeclareStaticCheckBox);
      this.Controls.Add(this.myMethodNameTextBox);
      this.Controls.Add(this.label1);
      this.Name = "VbExtractMethodControl";
      this.Size = new System.Drawing.Size(602, 376);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.myGroupBox1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Unpacks the view model into the full constructor, so both entry points build the control the
    /// same way.
    /// </summary>
    public VbExtractMethodControl([NotNull] ExtractMethodViewModel model)
      : this(model.ExtractMethod, model.Solution, model.LanguageType, model.ResolveContext)
    {
    }

    /// <summary>
    /// Links each visibility level to its radio button in both directions: the constructor looks up
    /// button by right, and SetAccessRights looks up right by button.
    /// </summary>
    private readonly BidirectionalMap<AccessRights, RadioButton> myButtons = new BidirectionalMap<AccessRights, RadioButton>();

    /// <summary>
    /// Any exception during setup is logged and not rethrown, so construction still completes.
    /// </summary>
    public VbExtractMethodControl([NotNull] IExtractMethod extractMethod, [NotNull] ISolution solution, [NotNull] PsiLanguageType languageType, [CanBeNull] IModuleReferenceResolveContext moduleReferenceResolveContext)
      : base(solution.GetComponent<IUIApplication>())
    {
      mySolution = solution;


      myModuleReferenceResolveContext = moduleReferenceResolveContext;
      try
      {
        myLanguage = languageType;
        myExtractMethod = extractMethod;
        // Must run first, because every step below touches the designer-created controls.
        this.InitializeComponent();

        RefactoringsHelper refactoringsHelper = RefactoringsHelper.GetHelper(myLanguage);
        this.myDeclareStaticCheckBox.Text = refactoringsHelper.GetDeclareStaticText();

        // Created before UpdateMoveUpDown runs below, since that method reads the move-enabled
        // flags from this control.
        myParametersListControl = new VbParametersListControl(extractMethod, this.myLanguage);
        this.myParametersListControl.Dock = DockStyle.Fill;
        this.myParametersListControl.FocusChanged += this.MyParametersListControl_OnFocusChanged;
        this.myParametersListControl.ModelUpdated += this.MyParametersListControl_OnModelUpdated;
        this.myParametersListPanel.Controls.Add(this.myParametersListControl);

        this.myMethodNameTextBox.Text = myExtractMethod.Name;
        this.myDeclareStaticCheckBox.Checked = this.myExtractMethod.MakeStatic;
        // The checkbox can be toggled only when the method may be either static or instance;
        // otherwise it stays locked at MakeStatic's value.
        this.myDeclareStaticCheckBox.Enabled = this.myExtractMethod.CanBeStatic && this.myExtractMethod.CanBeInstance;
        this.FillReturnValueCombo();
        this.UpdateMoveUpDown();
        this.UpdatePreview();


        // Each of the four levels maps to exactly one radio button, so SetAccessRights finds at
        // most one checked match.
        this.myButtons.SetMapping(AccessRights.INTERNAL, this.myInternalRadio,true);
        this.myButtons.SetMapping(AccessRights.PRIVATE, this.myPrivateRadio, true);
        this.myButtons.SetMapping(AccessRights.PROTECTED, this.myProtectedRadio, true);
        this.myButtons.SetMapping(AccessRights.PUBLIC, this.myPublicRadio, true);

        // A level the model does not support is shown but disabled; its caption is the language's
        // spelling of the keyword, capitalized.
        foreach (AccessRights right in myButtons.LeftKeys)
        {
          RadioButton radioButton = myButtons.GetRightByLeft(right);
          radioButton.Enabled = this.myExtractMethod.IsSupportedAccessRights(right);
          radioButton.Text = DeclaredElementPresenter.Format(myLanguage, right).Capitalize();
        }
        // Setting Checked raises AccessibilityCheckedChanged, which writes the same value back
        // into the model and refreshes the preview.
        this.myButtons.GetRightByLeft(myExtractMethod.AccessRights).Checked = true;


        // Runs after the radio captions are set, so mnemonics are computed from the final texts of
        // the group box controls.
        var processor = new MnemonicProcessorWinForms();
        processor.UpdateMnemonics(this, this.myGroupBox1.Controls);

        // Passes when every parameter name satisfies IsValidName. With no parameters, All returns
        // true, so an empty list is valid.
        myParameterNamesValidator = new ExplicitlyManagedValidator(myParametersListPanel, ValidatorSeverity.Error,"Parameter name is not valid",
          () => myExtractMethod.Parameters.OrderedContent.All(x => myExtractMethod.IsValidName(x.Name)),
          Shell.Instance.GetComponent<IShellLocks>(), Shell.Instance.GetComponent<IWindowsHookManager>(), Environment);

      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }

    /// <summary>
    /// Fired when the parameter grid edits the model; it re-evaluates the parameter-name validator
    /// at once, then redraws the preview.
    /// </summary>
    private void MyParametersListControl_OnModelUpdated(object sender, EventArgs e)
    {
      Shell.Instance.Invocator.ReentrancyGuard.ExecuteOrQueue("myMethodNameTextBox_TextChanged", () =>
                                                                                                 {
                                                                                                   try
                                                                                                   {
                                                                                                     myParameterNamesValidator.UpdateSync();
                                                                                                     this.UpdatePreview();
                                                                                                   }
                                                                                                   catch (Exception ex)
                                                                                                   {
                                                                                                     Logger.LogException(ex);
                                                                                                   }
                                                                                                 });

    }

    /// <summary>
    /// Focus moving between parameters changes which neighbours exist, so the move buttons are
    /// re-evaluated.
    /// </summary>
    private void MyParametersListControl_OnFocusChanged(object sender, EventArgs e)
    {
      try
      {
        this.UpdateMoveUpDown();
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }

    /// <summary>
    /// The enabled state comes entirely from the child control; for example, the first parameter
    /// would typically report MoveUpEnabled false.
    /// </summary>
    private void UpdateMoveUpDown()
    {
      try
      {
        this.myMoveUpButton.Enabled = this.myParametersListControl.MoveUpEnabled;
        this.myMoveDownButton.Enabled = this.myParametersListControl.MoveDownEnabled;
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }
    /// <summary>
    /// Lists every return-value choice, then selects the model's current one; the selection raises
    /// SelectedIndexChanged, which assigns the same value back.
    /// </summary>
    private void FillReturnValueCombo()
    {
      try
      {
        foreach (string s in myExtractMethod.ReturnValueChoices)
          this.myReturnValueCombo.Items.Add(s);
        // A single choice, or none, leaves nothing to pick: for example, choices of just one
        // string give Count 1, and the combo is disabled.
        if (this.myReturnValueCombo.Items.Count <= 1)
          this.myReturnValueCombo.Enabled = false;
        this.myReturnValueCombo.SelectedItem = myExtractMethod.ReturnValue;
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }

    private void label1_Click(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// An iterator: each enumeration builds a fresh method-name validator but yields the same
    /// shared parameter-name validator instance.
    /// </summary>
    public IEnumerable<IValidator> Validators
    {
      get
      {
        // Checks the text box contents with the model's IsValidName, the same test the TextChanged
        // handler uses before accepting a name.
        yield return new TextValidatorReentrantSafe(this.myMethodNameTextBox, ValidatorSeverity.Error,
                                                          "Method name is not valid", s => myExtractMethod.IsValidName(s),
                                                          Shell.Instance.GetComponent<IShellLocks>(), Shell.Instance.GetComponent<IWindowsHookManager>(), Environment);
        yield return myParameterNamesValidator;
      }
    }

    /// <summary>
    /// Only visibility is written here; name, static flag, return value and parameter order were
    /// already stored by the change handlers. The null result means no further page follows.
    /// </summary>
    public IRefactoringPage Commit(IProgressIndicator pi)
    {
      SetAccessRights();

      return null;
    }

    /// <summary>
    /// Scans every mapped radio button and copies the level of the checked one into the model. If
    /// none is checked, AccessRights is left unchanged.
    /// </summary>
    private void SetAccessRights()
    {
      foreach (RadioButton rb in myButtons.RightKeys)
      {
        if (rb.Checked)
          myExtractMethod.AccessRights = myButtons.GetLeftByRight(rb);
      }
    }

    /// <summary>
    /// All the interactive handlers pass the same key string to ExecuteOrQueue.
    /// </summary>
    private void myMethodNameTextBox_TextChanged(object sender, EventArgs e)
    {
      Shell.Instance.Invocator.ReentrancyGuard.ExecuteOrQueue("myMethodNameTextBox_TextChanged", () =>
                                                                                                 {
                                                                                                   try
                                                                                                   {
                                                                                                     // Null text is treated as empty. An invalid name is
                                                                                                     // not stored, so the model keeps its last valid name
                                                                                                     // while the preview is still refreshed.
                                                                                                     var text = myMethodNameTextBox.Text ?? "";
                                                                                                     if (myExtractMethod.IsValidName(text))
                                                                                                       this.myExtractMethod.Name = text;
                                                                                                     this.UpdatePreview();
                                                                                                   }
                                                                                                   catch (Exception ex)
                                                                                                   {
                                                                                                     Logger.LogException(ex);
                                                                                                   }
                                                                                                 });

    }

    /// <summary>
    /// Changing the return value can alter the model, so the parameter list and the method name box
    /// are reloaded from it under a read lock before the preview is redrawn.
    /// </summary>
    private void myReturnValueCombo_SelectedIndexChanged(object sender, EventArgs e)
    {
      Shell.Instance.Invocator.ReentrancyGuard.ExecuteOrQueue("myMethodNameTextBox_TextChanged", () =>
                                                                                                 {

                                                                                                   using (ReadLockCookie.Create())
                                                                                                   {
                                                                                                     myExtractMethod.ReturnValue =
                                                                                                        (string) myReturnValueCombo.SelectedItem;
                                                                                                     myParametersListControl.UpdateList();
                                                                                                     // Assigning Text raises
                                                                                                     // myMethodNameTextBox_TextChanged, which validates
                                                                                                     // the name again and stores it back into the model.
                                                                                                     myMethodNameTextBox.Text = myExtractMethod.Name;
                                                                                                     UpdatePreview();
                                                                                                   }
                                                                                                 });

    }

    /// <summary>
    /// The child control reorders the model's parameters; the preview then shows the new order.
    /// </summary>
    private void myMoveUpButton_Click(object sender, EventArgs e)
    {
      Shell.Instance.Invocator.ReentrancyGuard.ExecuteOrQueue("myMethodNameTextBox_TextChanged", () =>
                                                                                                 {
                                                                                                   try
                                                                                                   {
                                                                                                     myParametersListControl.MoveUp();
                                                                                                     UpdatePreview();
                                                                                                   }
                                                                                                   catch (Exception ex)
                                                                                                   {
                                                                                                     Logger.LogException(ex);
                                                                                                   }
                                                                                                 });

    }

    /// <summary>
    /// Mirrors the move-up handler, shifting the focused parameter one position down.
    /// </summary>
    private void myMoveDownButton_Click(object sender, EventArgs e)
    {
      Shell.Instance.Invocator.ReentrancyGuard.ExecuteOrQueue("myMethodNameTextBox_TextChanged", () =>
                                                                                                 {
                                                                                                   try
                                                                                                   {
                                                                                                     myParametersListControl.MoveDown();
                                                                                                     UpdatePreview();
                                                                                                   }
                                                                                                   catch (Exception ex)
                                                                                                   {
                                                                                                     Logger.LogException(ex);
                                                                                                   }
                                                                                                 });

    }

    /// <summary>
    /// Stores the static choice in the model; the checkbox is enabled only when both static and
    /// instance forms are possible.
    /// </summary>
    private void myDeclareStaticCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      Shell.Instance.Invocator.ReentrancyGuard.ExecuteOrQueue("myMethodNameTextBox_TextChanged", () =>
                                                                                                 {
                                                                                                   try
                                                                                                   {
                                                                                                     myExtractMethod.MakeStatic = myDeclareStaticCheckBox.Checked;
                                                                                                     this.UpdatePreview();
                                                                                                   }
                                                                                                   catch (Exception ex)
                                                                                                   {
                                                                                                     Logger.LogException(ex);
                                                                                                   }
                                                                                                 });

    }

    /// <summary>
    /// Renders the model's declaration under a read lock, in the module's compilation context.
    /// </summary>
    private void UpdatePreview()
    {
      try
      {
        using (ReadLockCookie.Create())
        using(CompilationContextCookie.GetOrCreate(myModuleReferenceResolveContext))
        {
          mySolution.GetPsiServices().Files.AssertAllDocumentAreCommitted();
          // The preview changes only when the model is valid and every parameter name passes
          // IsValidName. Otherwise the previous text stays, so renaming a parameter to an invalid
          // name freezes the last good preview.
          if (this.myExtractMethod.IsValid && myExtractMethod.Parameters.OrderedContent.All(x=>myExtractMethod.IsValidName(x.Name)))
            this.myPreviewTextBox.Text = myExtractMethod.PreviewDeclaration();
        }

      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }

    /// <summary>
    /// CheckedChanged fires both for the button being cleared and for the one being set.
    /// SetAccessRights reads whichever button is checked at that point, so both events store the
    /// same level.
    /// </summary>
    private void AccessibilityCheckedChanged(object sender, EventArgs e)
    {
      Shell.Instance.Invocator.ReentrancyGuard.ExecuteOrQueue("myMethodNameTextBox_TextChanged", () =>
                                                                                                 {

                                                                                                   SetAccessRights();
                                                                                                   this.UpdatePreview();
                                                                                                 });

    }
  }
}
