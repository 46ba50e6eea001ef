using BMS.VistaIntegration.Data;
using Mdws2ORM.Core;
using Mdws2ORM.QuerySvcService;
using Mdws2ORM.RpcQueries.Commands.Util;
using System.Collections.Generic;
using System.Linq;

namespace Mdws2ORM.RpcQueries.Commands
{
    /// <summary>
    /// Runs a GETS^DIQ-style query through the remote service and turns the returned tagged text
    /// into one entry.
    /// </summary>
    public static class GetsEntryDataCommand
    {
        public static Entry? Execute(QuerySvcSoap client, QueryParam queryParam, GetParam getParam, VistASite vistaSite, string iens)
        {
            if (iens.Length > 0 && iens[iens.Length - 1] != ',')
            {
                iens += ",";
            }

            var response = client.GETS_DIQ(queryParam.File, iens, queryParam.FieldParam, getParam.Flags);
            RpcUtilities.CheckForFault(response);

            var tagged = response.results[0];
            if (RpcUtilities.IsResultEmpty(tagged))
            {
                return null;
            }

            // A field on several lines is word-processing text, a line each; a field that the
            // reply leaves out gets an empty value.
            var values = new Dictionary<string, string>();
            foreach (var line in TextParser.GetLines(tagged.text))
            {
                string value;
                values[line.Field] = values.TryGetValue(line.Field, out value) ? value + "\n" + line.Value : line.Value;
            }

            var fields = queryParam.Fields.Select(f =>
            {
                string value;
                return new Entry.Field(f, values.TryGetValue(f, out value) ? value : string.Empty);
            }).ToArray();

            return new Entry(queryParam.File, Utilities.GetIen(iens), fields);
        }
    }
}
