// Stand-in for the platform's zones that the user may turn on or off: each zone given is on when the user's preferences
// file lists it (one zone's full name a line); Save writes back those that are on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Application.Parts;
using JetBrains.DataFlow;
using JetBrains.Util;

namespace JetBrains.Application.Environment
{
  public class ZoneUserPreferenceChecker
  {
    private readonly FileSystemPath myPreferencesFile;

    public ZoneUserPreferenceChecker(IEnumerable<Type> checkableZones, FileSystemPath preferencesFile)
    {
      myPreferencesFile = preferencesFile;
      var on = File.Exists(preferencesFile.FullPath) ? new HashSet<string>(File.ReadAllLines(preferencesFile.FullPath)) : new HashSet<string>();
      CheckableZones = checkableZones.Select(zone => new CheckableZone(new PartCatalogueType(zone), on.Contains(zone.FullName))).ToList();
    }

    public IList<CheckableZone> CheckableZones { get; }

    public void Save() =>
      File.WriteAllLines(myPreferencesFile.FullPath, CheckableZones.Where(zone => zone.Checked.Value).Select(zone => zone.Zone.ZoneInterfaceType.FullName));

    /// <summary>A zone and whether it is on.</summary>
    public sealed class CheckableZone
    {
      public CheckableZone(PartCatalogueType zoneInterfaceType, bool isChecked)
      {
        Zone = new ZoneDescriptor(zoneInterfaceType);
        Checked = new Property<bool>("CheckableZone.Checked", isChecked);
      }

      public ZoneDescriptor Zone { get; }

      public IProperty<bool> Checked { get; }
    }

    /// <summary>A zone by its interface.</summary>
    public sealed class ZoneDescriptor
    {
      public ZoneDescriptor(PartCatalogueType zoneInterfaceType)
      {
        ZoneInterfaceType = zoneInterfaceType;
      }

      public PartCatalogueType ZoneInterfaceType { get; }
    }
  }
}
