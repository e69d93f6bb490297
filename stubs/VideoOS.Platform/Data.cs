// Stand-in: a plain stand-in of the VMS and its SDK, written from the callers in this repository,
// with only the members they call.
using System;
using System.Collections.Generic;

namespace VideoOS.Platform.Data
{
    public class EventGroup
    {
        public Guid ID { get; set; }
        public string Name { get; set; }
    }

    public class EventType
    {
        public Guid GroupID { get; set; }
        public Guid ID { get; set; }
        public string Message { get; set; }
        public Guid DefaultSourceKind { get; set; }
        public List<Guid> SourceKinds { get; set; }
    }

    public class EventSource
    {
        public FQID FQID { get; set; }
        public string Name { get; set; }
    }

    public class EventHeader
    {
        public Guid ID { get; set; }
        public string Type { get; set; }
        public DateTime Timestamp { get; set; }
        public string Message { get; set; }
        public EventSource Source { get; set; }
        public string CustomTag { get; set; }
    }

    public class AnalyticsEvent
    {
        public EventHeader EventHeader { get; set; }
    }
}
