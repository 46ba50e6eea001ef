using System;

namespace Mdws2ORM
{
    /// <summary>
    /// Parameters (i.e. flags) used for FileMan listing.
    /// </summary>
    public partial class ListParam
    {
        /// <summary>
        /// Gets FileMan Flags.
        /// </summary>
        public readonly string Flags;
        /// <summary>
        /// Gets maximum number of hits. Default is 999. The other name of Number.
        /// </summary>
        public string MaximumHits
        {
            get { return Number; }
        }
        /// <summary>
        /// Gets ".01" field from where file search starts.
        /// </summary>
        public readonly string From;
        /// <summary>
        /// Gets index values to use when indexing.
        /// </summary>
        public readonly string Index;
        /// <summary>
        /// Gets screen to apply to each input value.
        /// </summary>
        public readonly string Screen;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="flags">FileMan flags.</param>
        /// <param name="from">".01" field from where file search starts.</param>
        /// <param name="maximumHits">Maximum number of hits. Default is 999.</param>
        /// <param name="index">Index values to use when indexing.</param>
        /// <param name="screen">Screen to apply to each input value.</param>
        public ListParam(string flags, string from, string maximumHits, string index, string screen)
        {
            // Each argument is checked separately so the exception names the one that was null;
            // empty strings are allowed.
            if (flags == null)
                throw new ArgumentNullException("flags");

            if (from == null)
                throw new ArgumentNullException("from");

            if (maximumHits == null)
                throw new ArgumentNullException("maximumHits");

            if (index == null)
                throw new ArgumentNullException("index");

            if (screen == null)
                throw new ArgumentNullException("screen");

            Flags = flags;
            From = from;
            Number = maximumHits;
            Index = index;
            Screen = screen;
            Partial = string.Empty;
            Identity = string.Empty;
        }
    }
}
