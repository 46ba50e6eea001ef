#pragma warning disable 1591

namespace Mdws2ORM.QuerySvcService {
    using System;
    
    
    [Serializable]
    public partial class FaultTO {
        
        public string message { get; set; }
        
        public string type { get; set; }
        
        public string stackTrace { get; set; }
        
        public string innerMessage { get; set; }
        
        public string innerType { get; set; }
        
        public string innerStackTrace { get; set; }
    }
    
    public partial class TextArray {
        
        /// <summary>
        /// In the in-memory service a failed call sets only this fault and leaves text unset.
        /// </summary>
        public FaultTO fault { get; set; }
        
        public string[] text { get; set; }
    }
    
    public partial class UserTO {
        
        public FaultTO fault { get; set; }
    }
    
    public partial class TaggedTextArray {
        
        public FaultTO fault { get; set; }
        
        /// <summary>
        /// GetsEntryDataCommand reads only the first result of this array.
        /// </summary>
        public TaggedText[] results { get; set; }
    }
    
    public partial class TaggedText {
        
        public FaultTO fault { get; set; }
        
        /// <summary>
        /// In the in-memory service's runRpc replies, this holds every line, each ended by a line
        /// break, or a single no-data line when nothing was produced.
        /// </summary>
        public string text { get; set; }
    }
    
    public partial class RegionArray {
    }
    
    public partial class DataSourceArray {
    }
    
    public partial class TaggedPatientArrays {
    }
    
    public partial class PatientTO {
    }
    
    public partial class TextTO {
    }
    
    public partial class UserArray {
    }
    
    public partial class SiteTO {
    }
    
    public partial class SiteArray {
    }
}
#pragma warning restore 1591
