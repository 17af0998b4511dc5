namespace zxGs {
  using System;
  using zaldaNia.Controls;
  using zaldaNia.Graph;

  /// <summary>
  /// A group of canvas objects that decorate the selected items of a collection, typically
  /// using a <see cref="VVGO{TItem}"/>.
  /// </summary>
  public class Pgvv<TItem> : ygvh<TItem> where TItem : VxaX {
    private mVGL<TItem> model;
    private VVGO<TItem> selection;

    /// <summary>
    /// Decorators are only toggled while a model is set; without a model nothing was added.
    /// </summary>
    protected override void O0qu() {
      if (model != null) {
        RemoveSelectedItems();
      }
    }

    protected override void y0qz() {
      if (model != null) {
        AddSelectedItems();
      }
    }

    /// <summary>
    /// Gets or sets a selection model.
    /// </summary>
    /// <value>The default value is <see langword="null"/>.</value>
    /// <seealso cref="Model"/>
    [Nullable]
    public VVGO<TItem> Selection {
      get { return selection; }
      set {
        // Reassigning the same selection does nothing, which prevents adding decorators twice.
        if (selection != value) {
          // The old selection is detached and its decorators removed before the new one is
          // attached, so no decorator is left over from a former selection.
          if (selection != null) {
            selection.ItemSelectionChanged -= OnItemSelectionChanged;
            if (model != null && Enabled) {
              RemoveSelectedItems();
            }
          }
          selection = value;
          if (selection != null) {
            selection.ItemSelectionChanged += OnItemSelectionChanged;
            if (model != null && Enabled) {
              AddSelectedItems();
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets a collection which holds the items that are represented by the bound decorators.
    /// </summary>
    /// <value>The default value is <see langword="null"/>.</value>
    /// <seealso cref="Selection"/>
    [Nullable]
    public mVGL<TItem> Model {
      get { return model; }
      set {
        if (model != value) {
          if (model != null) {
            model.ItemAdded -= OnItemAdded;
            model.ItemRemoved -= OnItemRemoved;
            // Decorators are only changed while enabled, matching the state they were added in.
            if (Enabled) {
              RemoveSelectedItems();
            }
          }
          model = value;
          if (model != null) {
            model.ItemAdded += OnItemAdded;
            model.ItemRemoved += OnItemRemoved;
            if (Enabled) {
              AddSelectedItems();
            }
          }
        }
      }
    }

    /// <summary>
    /// Only items that are still selected are passed on, so each decorator that was added is
    /// removed once.
    /// </summary>
    private void RemoveSelectedItems() {
      if (selection != null) {
        foreach (TItem item in selection) {
          if (selection.IsSelected(item)) {
            OnItemDeselected(item);
          }
        }
      }
    }

    private void AddSelectedItems() {
      if (selection != null) {
        foreach (TItem item in selection) {
          if (selection.IsSelected(item)) {
            OnItemSelected(item);
          }
        }
      }
    }

    private void OnItemSelectionChanged(object sender, cVGU<TItem> e) {
      if (e.ItemSelected) {
        OnItemSelected(e.Item);
      } else {
        OnItemDeselected(e.Item);
      }
    }

    /// <summary>
    /// Callback for a deselected item.
    /// </summary>
    /// <param name="item">The relevant item.</param>
    public virtual void OnItemDeselected([NotNull] TItem item) {
      r01d(item);
    }

    private void OnItemAdded(object sender, vxXj<TItem> e) {
      if (selection != null && selection.IsSelected(e.Item)) {
        OnItemSelected(e.Item);
      }
    }

    /// <summary>
    /// Callback for a selected item.
    /// </summary>
    [Nullable]
    public virtual DV0m OnItemSelected([NotNull] TItem item) {
      return J01f(item);
    }

    /// <summary>
    /// Only selected items got a decorator, so only those are removed when an item leaves the
    /// model.
    /// </summary>
    private void OnItemRemoved(object sender, vxXj<TItem> e) {
      if (selection != null && selection.IsSelected(e.Item)) {
        r01d(e.Item);
      }
    }

    /// <summary>
    /// Returns the installer to represent the given item.
    /// </summary>
    [Nullable]
    protected override WVBZ GetInstaller(TItem item) {
      return PxaH.TxaJ<QxAM>(item);
    }

    /// <summary>
    /// Returns the root of the selection group to use.
    /// </summary>
    [Nullable]
    protected override uVeZ GetCanvasObjectGroup(TItem item) {
      return Canvas != null ? Canvas.SelectionGroup : null;
    }
  }
}
