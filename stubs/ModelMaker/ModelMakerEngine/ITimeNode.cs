// Stand-in for the host program's time axis settings.
using System;

namespace ModelMakerEngine
{
    public interface ITimeNode
    {
        DateTime StartDate { get; set; }
        timeStep TimeStep { get; set; }
        int NumberOfPeriods { get; set; }
    }
}
