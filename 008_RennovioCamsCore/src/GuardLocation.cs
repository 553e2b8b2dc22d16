using System;



// Added 6/25/12 to support GuardLocation for History Demo

namespace Rennovio.Cams.Core
{
    // Results of the PerimeterShapeChange for history demo
    public class GuardLocation
    {
        /// <summary>
        /// Id is a hash of Name, so guards with the same name share an Id, and distinct names may
        /// collide. String hash codes are not guaranteed to be stable across processes or runtimes.
        /// </summary>
        public long Id { get; private set; }
        public int ServerId { get; private set; }
        public string Name { get; private set; }
        public string IdStr { get; private set; }        // used in ReplayEvent for guard 
        public Coordinate Location { get; private set; }        // updated by: GetReplayEventsWithScaling()
        public DateTime Time { get; private set; }
        
        public GuardLocation(string name, string id, int serverId, Coordinate location, DateTime time)
        {
            this.Name               = name;         // duplicate from CAMS_History.GuardName
            this.IdStr              = id;           // duplicate from CAMS_History.EventXmlId
            this.ServerId           = serverId;
            this.Location = location;            
            this.Time = time;

            // Throws NullReferenceException when name is null.
            Id = Name.GetHashCode();
        }
    }
}
