/*
 * Exception raised when no FileMan entry exists for a given file and ien, with a message naming
 * both; the protected constructor restores it during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Mdws2ORM.Exceptions
{
    [Serializable]
    public class EntryNotFoundException : MdwsException
    {
        public EntryNotFoundException(string file, string ien) : base(string.Format("No entry was found in file {0} for ien {1}", file, ien))
        {            
        }

        //Deserialization constructor.
        protected EntryNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
