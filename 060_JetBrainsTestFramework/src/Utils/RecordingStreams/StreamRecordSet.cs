/*
 * Ordered list of stream records that XAML can serialize; it exposes the list itself, so callers
 * add items to it directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Markup;

namespace JetBrains.TestFramework.Utils.RecordingStreams
{
  [Serializable]
  [ContentProperty("Records")]
  public class StreamRecordSet
  {
    private readonly IList<StreamRecord> myRecords = new List<StreamRecord>();

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public IList<StreamRecord> Records => myRecords;
  }
}
