/*
 * Exception for reply data that does not match the query, thrown here when a field number arrives
 * out of order; it adds nothing to MdwsException beyond its type and the standard constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Mdws2ORM.Exceptions
{
    [Serializable]
    public class DataException : MdwsException
    {
        public DataException()
        {
        }

        public DataException(string message)
            : base(message)
        {
        }

        public DataException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected DataException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
