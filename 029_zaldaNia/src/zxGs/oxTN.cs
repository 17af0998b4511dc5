using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace zxGs
{
  /// <summary>
  /// A lookup that keeps <see cref="zxGs.SxTo"/>
  /// implementations in a chained list and can access those.
  /// </summary>
  public class oxTN : px8l, INotifyPropertyChanged
  {

    /// <summary>
    /// One cached args object with an empty property name is reused, which tells listeners that the
    /// whole chain changed.
    /// </summary>
    private static readonly PropertyChangedEventArgs LOOKUP_CHANGED_ARGS = new PropertyChangedEventArgs(string.Empty);
    private readonly List<SxTo> lookups = new List<SxTo>();

    /// <summary>
    /// Adds the <see cref="zxGs.SxTo"/> instance and notifies listeners.
    /// </summary>
    /// <param name="lookup">The new lookup to use.</param>
    public void Add([Fxfb] SxTo lookup)
    {
      // Each new entry is chained to the current last one, so a lookup starts at the newest entry
      // and falls back toward the older ones.
      if (lookups.Count > 0)
      {
        var link = lookups[lookups.Count - 1];
        lookup.t05m(link);
      }
      else
      {
        // The first entry is linked to a shared root lookup rather than to null.
        lookup.t05m(hx8r.vx8H);
      }

      lookups.Add(lookup);
      OnPropertyChanged(LOOKUP_CHANGED_ARGS);
    }

    /// <summary>
    /// Removes the specified <see cref="zxGs.SxTo"/> instance and notifies listeners.
    /// </summary>
    /// <param name="link">The lookup to remove.</param>
    public void Remove([Fxfb] SxTo link)
    {
      // Removing an entry that is not in the list does nothing and raises no event.
      int i = lookups.IndexOf(link);
      if (i >= 0)
      {
        if (i == 0)
        {
          lookups.RemoveAt(0);
          if (lookups.Count > 0)
          {
            lookups[0].t05m(hx8r.vx8H);
          }
        }
        else
        {
          lookups.RemoveAt(i);
          // The entry after the removed one is relinked to its new predecessor so the chain stays
          // unbroken; removing the last entry needs no relink.
          if (i < lookups.Count)
          {
            lookups[i].t05m(lookups[i - 1]);
          }
        }

        // The removed entry is detached from the chain so it no longer passes lookups to the list.
        link.t05m(hx8r.vx8H);
        OnPropertyChanged(LOOKUP_CHANGED_ARGS);
      }
    }

    /// <summary>
    /// Notification from subclasses that the underlying data has
    /// been changed and the event handlers should be notified.
    /// </summary>
    public virtual void a05s()
    {
      OnPropertyChanged(LOOKUP_CHANGED_ARGS);
    }

    /// <summary>
    /// Raises the <see cref="E:PropertyChanged" /> event.
    /// </summary>
    /// <param name="eventArgs">The <see cref="T:System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
    protected virtual void OnPropertyChanged([Fxfb] PropertyChangedEventArgs eventArgs)
    {
      // The handler is copied to a local first so a listener that unsubscribes during the call
      // cannot cause a null call.
      var handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, eventArgs);
      }
    }

    /// <summary>
    /// Returns the result of the last <see cref="zxGs.SxTo"/> in the list or <c>null</c>
    /// if the lookup list is empty.
    /// </summary>
    /// <returns>The result of the last link or <c>null</c>.</returns>
    public object Lookup(object context, Type type)
    {
      if (lookups.Count > 0)
      {
        // Only the newest entry is asked; the older entries are reached through its chain of
        // links.
        return lookups[lookups.Count - 1].Lookup(context, type);
      }

      return null;
    }

    /// <summary>
    /// Raised when the lookup chain has changed.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
  }
}
