using System;
using System.Collections.Generic;
using System.Linq;
using zaldaNia.Canvas.Geometry;
using zaldaNia.Canvas.Geometry.Structs;
using zaldaNia.Canvas.Input;
using zaldaNia.Canvas.Model;
using zaldaNia.Support;
using zaldaNia.Support.Extensions;
using zaldaNia.jalsaTro.UI.Drawing;
using zaldaNia.jalsaTro.UI.Model;

namespace zaldaNia.jalsaTro.UI.Input
{
  /// <summary>
  /// Edits a label's text, or a new label's, in the text editor mode of its owner: the editor opens at
  /// the label's place with its text; a committed text is validated and set (or the new label added),
  /// and the result handle gets the label, or null when editing is canceled.
  /// </summary>
  internal abstract class LabelEditorBase
  {
    private ILabel editedLabel;
    private ILabelOwner addedOwner;
    private ResultHandle<ILabel> result;

    /// <summary>Whether the labels of an item may be edited.</summary>
    public Predicate<IModelItem> EditablePredicate { get; set; }

    /// <summary>Whether a label was removed from the graph meanwhile (its editing is then canceled).</summary>
    public Predicate<ILabel> RemovedLabelPredicate { get; set; }

    protected abstract TextEditorInputMode GetTextEditorMode();
    protected abstract void SetLabelTextValue(ILabel label, string text);
    protected abstract void RaiseValidateLabelText(TextEditingEventArgs args);
    protected abstract IInputModeContext GetInputModeContext();
    protected abstract void GetLabelDefaults(ILabelOwner owner, out ILabelModelParameter param, out ILabelStyle style, out SizeD? preferredSize);
    protected abstract ILabelModelParameter GetLabelModel(ILabelOwner owner);
    protected abstract ILabelStyle GetLabelStyle(ILabelOwner owner);
    protected abstract IInputModeContext CreateModeContext();
    protected abstract ILabel AddLabelInternal(ILabelOwner owner, string text, SizeD? preferredSize, ILabelModelParameter param, ILabelStyle style);
    protected abstract void RaiseLabelAdded(ItemEventArgs<ILabel> args);
    protected abstract void RaiseLabelChanged(ItemEventArgs<ILabel> args);
    protected abstract bool CanEditLabel();
    protected abstract IEnumerable<IModelItem> GetSelectedItems();

    /// <summary>Where the text editor opens: the label's layout.</summary>
    protected virtual IOrientedAnchor GetLayout(ILabel label)
    {
      return label.Layout;
    }

    /// <summary>Sets the label's new text.</summary>
    public virtual void UpdateLabelText(ILabel label, string text)
    {
      SetLabelTextValue(label, text);
    }

    /// <summary>Edits the first label of the first editable item (a label, or an owner with labels).</summary>
    public bool TryStartEditing(IEnumerable<IModelItem> items)
    {
      if (!CanEditLabel())
      {
        return false;
      }
      foreach (IModelItem item in items)
      {
        if (EditablePredicate != null && !EditablePredicate(item))
        {
          continue;
        }
        ILabel label = item as ILabel;
        if (label == null && item is ILabelOwner)
        {
          label = ((ILabelOwner) item).Labels.FirstOrDefault();
        }
        if (label != null)
        {
          BeginEditing(label);
          return true;
        }
      }
      return false;
    }

    /// <summary>Edits a label of the selection; without one, adds a label to the selected owner.</summary>
    public void StartEditing()
    {
      if (!TryStartEditing(GetSelectedItems()))
      {
        StartAdding();
      }
    }

    /// <summary>Adds a label to the first selected item that owns labels and whose labels may be edited.</summary>
    public void StartAdding()
    {
      if (!CanEditLabel())
      {
        return;
      }
      ILabelOwner owner = GetSelectedItems().OfType<ILabelOwner>()
        .FirstOrDefault(item => EditablePredicate == null || EditablePredicate(item));
      if (owner != null)
      {
        AddLabel(owner);
      }
    }

    /// <summary>Edits the owner's first label, or adds one if it has none.</summary>
    public ResultHandle<ILabel> EditLabel(ILabelOwner owner)
    {
      ILabel label = owner.Labels.FirstOrDefault();
      if (label == null)
      {
        return AddLabel(owner);
      }
      return BeginEditing(label);
    }

    /// <summary>Opens the text editor on the label.</summary>
    public ResultHandle<ILabel> BeginEditing(ILabel label)
    {
      var args = new TextEditingEventArgs(GetInputModeContext(), label, label.Text);
      return Open(label, null, args);
    }

    /// <summary>Opens the text editor for a new label of the owner, placed by the owner's label defaults.</summary>
    public ResultHandle<ILabel> AddLabel(ILabelOwner owner)
    {
      ILabelModelParameter param;
      ILabelStyle style;
      SizeD? preferredSize;
      GetLabelDefaults(owner, out param, out style, out preferredSize);
      var placeholder = new TextLabel(param ?? GetLabelModel(owner), string.Empty) { Owner = owner };
      var args = new TextEditingEventArgs(GetInputModeContext(), placeholder, string.Empty);
      return Open(placeholder, owner, args);
    }

    /// <summary>Ends editing: commits the text, or cancels.</summary>
    public void EndEditing(bool cancel)
    {
      TextEditorInputMode editor = GetTextEditorMode();
      if (editor == null || !editor.Editing)
      {
        return;
      }
      if (cancel)
      {
        editor.Cancel();
      }
      else
      {
        editor.Stop();
      }
    }

    private ResultHandle<ILabel> Open(ILabel label, ILabelOwner owner, TextEditingEventArgs args)
    {
      TextEditorInputMode editor = GetTextEditorMode();
      var handle = new ResultHandle<ILabel>();
      if (editor == null)
      {
        handle.OnValueDetermined(null);
        return handle;
      }
      EndEditing(true);
      editedLabel = label;
      addedOwner = owner;
      result = handle;
      var layout = GetLayout(label);
      editor.TextBox.Text = args.NewText;
      editor.Location = new PointD(layout.GetCenter());
      editor.UpVector = new PointD(layout.GetUpVector());
      editor.Anchor = new PointD(0.5, 0.5);
      editor.TextEdited += OnTextEdited;
      editor.EditingCanceled += OnEditingCanceled;
      editor.Editing = true;
      return handle;
    }

    private void OnTextEdited(object sender, EventArgs e)
    {
      TextEditorInputMode editor = Detach();
      ILabel label = editedLabel;
      ILabelOwner owner = addedOwner;
      var args = new TextEditingEventArgs(GetInputModeContext(), label, editor.TextBox.Text);
      RaiseValidateLabelText(args);
      ILabel done = null;
      if (!args.Cancel && (owner != null || RemovedLabelPredicate == null || !RemovedLabelPredicate(label)))
      {
        if (owner != null)
        {
          ILabelModelParameter param;
          ILabelStyle style;
          SizeD? preferredSize;
          GetLabelDefaults(owner, out param, out style, out preferredSize);
          done = AddLabelInternal(owner, args.NewText, preferredSize, param ?? GetLabelModel(owner), style ?? GetLabelStyle(owner));
          if (done != null)
          {
            RaiseLabelAdded(new ItemEventArgs<ILabel>(done));
          }
        }
        else
        {
          UpdateLabelText(label, args.NewText);
          done = label;
        }
      }
      Finish(done);
    }

    private void OnEditingCanceled(object sender, EventArgs e)
    {
      Detach();
      Finish(null);
    }

    private TextEditorInputMode Detach()
    {
      TextEditorInputMode editor = GetTextEditorMode();
      editor.TextEdited -= OnTextEdited;
      editor.EditingCanceled -= OnEditingCanceled;
      return editor;
    }

    private void Finish(ILabel label)
    {
      ResultHandle<ILabel> handle = result;
      editedLabel = null;
      addedOwner = null;
      result = null;
      if (handle != null)
      {
        handle.OnValueDetermined(label);
      }
    }
  }
}
