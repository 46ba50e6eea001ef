using System;

namespace Mdws2ORM
{
    /// <summary>
    /// Parameters (i.e. flags) used for getting FileMan entry.
    /// </summary>
    public class GetParam
    {
        /// <summary>
        /// Gets FileMan flags.
        /// </summary>
        public readonly string Flags;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="flags">FileMan flags.</param>
        public GetParam(string flags)
        {
            // An empty string is accepted; only null is refused.
            if (flags == null)
                throw new ArgumentNullException();

            Flags = flags;
        }

        public override string ToString()
        {
            return string.Format("Flags={0};",Flags);
        }
    }
}
