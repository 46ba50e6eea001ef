/*
 * Carries a fault object returned by the query service as an exception. The message includes the
 * fault's message text, ToString adds the remaining fault details, and the fault survives
 * serialization under the "Fault" key.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Mdws2ORM.QuerySvcService;

namespace Mdws2ORM.Exceptions
{
    [Serializable]
    public class QueryFaultException : MdwsException
    {
        public FaultTO Fault { get; private set; }

        /// <summary>
        /// fault must not be null, since its message is read while building the base message.
        /// </summary>
        public QueryFaultException(FaultTO fault)
            : base("Mdws return a fault. Fault msj: " + fault.message)
        {
            Fault = fault;
        }

        /// <summary>
        /// Writes one indented "label: value" line; a null label writes nothing, and a null value
        /// leaves the part after the colon empty.
        /// </summary>
        private static void Append(StringBuilder sb, string field, string value)
        {
            if (field == null)
            {
                return;
            }
            sb.Append("  ");
            sb.Append(field);
            sb.Append(": ");
            sb.Append(value);
            sb.AppendLine();
        }

        public override string ToString()
        {
            var sb = new StringBuilder("\nFault details:\n");
            Append(sb, "Message", Fault.message);
            Append(sb, "Type", Fault.type);
            Append(sb, "StackTrace", Fault.stackTrace);
            Append(sb, "InnerMessage", Fault.innerMessage);
            Append(sb, "InnerType", Fault.innerType);
            Append(sb, "InnerStackTrace", Fault.innerStackTrace);
            return base.ToString() + sb;
        }

        protected QueryFaultException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads the key written by GetObjectData; the two must keep the same name.
            Fault = info.GetValue("Fault", typeof(FaultTO)) as FaultTO;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Fault", Fault);
            base.GetObjectData(info, context);
        }
    }
}
