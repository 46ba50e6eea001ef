/*
 * Helpers that turn faults in RPC responses into QueryFaultException and recognise responses
 * carrying no data, either empty text or the fixed no-data marker.
 */
using Mdws2ORM.Exceptions;
using Mdws2ORM.QuerySvcService;

namespace Mdws2ORM.RpcQueries.Commands.Util
{
    internal static class RpcUtilities
    {
        private const string NoDataText = "-1^No data retrieved\n";

        public static void CheckForFault(FaultTO fault)
        {
            if (fault != null)
                throw new QueryFaultException(fault);
        }

        public static void CheckForFault(TaggedTextArray taggedTextArray)
        {
            CheckForFault(taggedTextArray.fault);
            // Only results[0] is checked, so the array must hold at least one result.
            CheckForFault(taggedTextArray.results[0].fault);
        }

        public static bool IsResultEmpty(TaggedText text)
        {
            return text.text == NoDataText || text.text == string.Empty;
        }
    }
}
