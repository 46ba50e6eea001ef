using Mdws2ORM.QuerySvcService;

namespace Mdws2ORM.RpcQueries.Commands.Util
{
    /// <summary>
    /// To provide better type safety for RPCs.
    /// </summary>
    public static class QuerySvcExtensions
    {
        /// <summary>
        /// The Remote Procedure Call, DSIC DDR FINDER, implements the FIND^DIC core routine.
        /// </summary>
        /// <param name="fileNumber"></param>
        /// <param name="field">Specifies the name(s), number(s) or both of the field(s) to look in. To look in multiple fields, concatenate multiple names and/or numbers together. If more than one occurrence of an identifier is found, DDR LISTER uses the last occurrence of that identifier.</param>
        /// <param name="value"></param>
        /// <param name="iens"></param>
        /// <param name="number"></param>
        /// <param name="index"></param>
        /// <param name="screen"></param>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static TaggedTextArray FIND_DIC(this QuerySvcSoap client, 
            string fileNumber, 
            string field, 
            string value,
            string iens = "",
            string number = "",
            string index = "", 
            string screen = "", 
            string flags = "")
        {
            // Argument order follows the RPC, not this method's parameter order: iens comes
            // second, field third.
            return client.runRpc("DSIC DDR FINDER",
                new[] { fileNumber, iens, field, number, value, index, screen, flags },
                new[] { 1, 1, 1, 1, 1, 1, 1, 1 },
                new bool[8]);
        }

        /// <summary>
        /// A named entry in this RPC named DSIC DDR LISTER, implements the LIST^DIC FileMan core routine. 
        /// </summary>
        /// <param name="fileNumber"></param>
        /// <param name="iens"></param>
        /// <param name="field">Specifies the name(s), number(s) or both of the field(s) to look in. To look in multiple fields, concatenate multiple names and/or numbers together.</param>
        /// <param name="flags">Specifies searching or filtering flags</param>
        /// <param name="number">Maximum number of hits to return.</param>
        /// <param name="from">The value of the .01 field from where searching is to start.</param>
        /// <param name="partial">Can be used to differentiate between interim and complete results. Currently this parameter is not used and will always be returned as ON.</param>
        /// <param name="index">Values to use when indexing.</param>
        /// <param name="screen">Used to specify a screen to apply to each input value.</param>
        /// <param name="identify">An ASCII format entry (or entries) whose value(s) can be used by the screen logic.</param>
        /// <returns></returns>
        public static TaggedTextArray LIST_DIC(this QuerySvcSoap client, 
            string fileNumber,
            string iens = "",
            string field = "",
            string flags = "", 
            string number = "", 
            string from = "", 
            string partial = "",
            string index = "", 
            string screen = "",
            string identify = "")
        {
            // All ten values are sent in RPC order; the integer and bool arrays set a per-argument
            // kind and flag for each of them and must keep the same length as the values.
            return client.runRpc("DSIC DDR LISTER", 
                new[] { fileNumber, iens, field, flags, number, from, partial, index, screen, identify },
                new[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 },
                new bool[10]);
        }

        /// <summary>
        /// Retrieves the values of fields. This RPC, DSIC DDR GETS ENTRY DATA, implements the GETS^DIQ FileMan core routine.
        /// </summary>
        /// <param name="fileNumber"></param>
        /// <param name="field"></param>
        /// <param name="flags"></param>
        /// <param name="iens"></param>
        /// <returns></returns>
        public static TaggedTextArray GETS_DIQ(this QuerySvcSoap client, 
            string fileNumber, 
            string iens,
            string field,
            string flags = "")
        {
            // The parameter arrays must stay the same length as the value array, here four.
            return client.runRpc("DSIC DDR GETS ENTRY DATA",
                new[] { fileNumber, iens, field, flags },
                new[] { 1, 1, 1, 1 },
                new bool[4]);
        }
    }
}
