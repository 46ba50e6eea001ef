/*
 * Builds the semicolon-separated field parameter for get and list calls; list parameters gain an
 * "@;" prefix.
 */
using System.Text;
using System.Xml.Serialization;
using Mdws2ORM.Core;

namespace Mdws2ORM.RpcQueries
{
    [XmlRootAttribute("FieldsParamFactory", Namespace = "Mdws2ORM.RpcQueries.FieldsParamFactory")]
    public class FieldsParamFactory : IFieldsParamFactory
    {
        public string MakeListFieldsParam(string[] fields)
        {
            return "@;" + MakeFields(fields);
        }

        public string MakeGetFieldsParam(string[] fields)
        {
            return MakeFields(fields);
        }

        protected string MakeFields(string[] fields)
        {
            var builder = new StringBuilder();

            // Each field is followed by a semicolon, so {".01","2"} gives ".01;2;", and an empty
            // array gives an empty string, or "@;" for a list.
            for (int i = 0; i < fields.Length; i++)
            {
                builder.Append(fields[i]);
                builder.Append(';');
            }

            return builder.ToString();
        }
    }
}
