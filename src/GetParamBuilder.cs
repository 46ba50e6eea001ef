namespace Mdws2ORM
{
    /// <summary>
    /// Holds the default get parameter, as ListParamBuilder does for listing.
    /// </summary>
    public static class GetParamBuilder
    {
        /// <summary>
        /// Setting it also rebuilds DefaultParam from it.
        /// </summary>
        private static string defaultFlags;

        internal static string DefaultFlags
        {
            get { return defaultFlags; }
            set
            {
                defaultFlags = value;
                defaultParam = new GetParam(value);
            }
        }

        private static GetParam defaultParam;

        public static GetParam DefaultParam
        {
            get { return defaultParam; }
        }
    }
}
