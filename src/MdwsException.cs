/*
 * Carries, besides the usual exception data, the failed list and get calls it passed through, each
 * recorded by AddGetRpc or AddListRpc in the order they are added. Message returns the base
 * message followed by those records.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Mdws2ORM.Core;

namespace Mdws2ORM
{
    /// <summary>
    /// Base of the library's exceptions. Every failed call that the exception passes through is
    /// recorded, in order, and the message ends with those calls.
    /// </summary>
    [Serializable]
    public class MdwsException : Exception
    {
        private readonly List<string> rpcs = new List<string>();

        public MdwsException()
        {
        }

        public MdwsException(string message)
            : base(message)
        {
        }

        public MdwsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Takes its message from the inner exception, so the base text is the inner one's.
        /// </summary>
        public MdwsException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }

        protected MdwsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public void AddGetRpc<T>(QueryParam queryParam, GetParam getParam, string iens)
        {
            AddRpc<T>("Get", queryParam, getParam, iens);
        }

        public void AddListRpc<T>(QueryParam queryParam, ListParam listParam, string iens)
        {
            AddRpc<T>("List", queryParam, listParam, iens);
        }

        private void AddRpc<T>(string name, QueryParam queryParam, object param, string iens)
        {
            // One record reads, for example, "List Example.Clinic: File=44;FieldParam=@;.01;2;"
            // followed by the param's own string form and then "Iens=;" for a top-level list.
            rpcs.Add(string.Format("{0} {1}: File={2};FieldParam={3};{4}Iens={5};",
                name, typeof(T).FullName, queryParam.File, queryParam.FieldParam, param, iens));
        }

        public override string Message
        {
            get
            {
                // Each record goes on its own line, with the break added before it, so the text
                // has no trailing break. With no records, Message is exactly the base message.
                var sb = new StringBuilder(base.Message);
                foreach (var rpc in rpcs)
                {
                    sb.AppendLine();
                    sb.Append(rpc);
                }
                return sb.ToString();
            }
        }
    }
}
