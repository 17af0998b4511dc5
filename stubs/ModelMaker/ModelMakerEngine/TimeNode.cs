// Stand-in for the host program's time axis settings.
using System;

namespace ModelMakerEngine
{
    public class TimeNode : ITimeNode
    {
        public DateTime StartDate { get; set; }
        public timeStep TimeStep { get; set; }
        public int NumberOfPeriods { get; set; }
    }
}
