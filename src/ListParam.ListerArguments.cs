/*
 * Holds the seven arguments of a DDR LISTER call as read-only values and prints them for tracing.
 */
using System;
using System.Text;

namespace Mdws2ORM
{
    public partial class ListParam
    {
        public readonly string Number;
        public readonly string Partial;
        public readonly string Identity;

        /// <summary>
        /// Every argument must be non-null, though empty strings are allowed; a null throws
        /// ArgumentNullException with no parameter name.
        /// </summary>
        public ListParam(string from, string number, string screen, string flags,
                        string partial, string identity, string index)
        {
            if (from == null) { throw new ArgumentNullException(); }
            if (number == null) { throw new ArgumentNullException();}
            if (screen == null) { throw new ArgumentNullException();}
            if (flags == null) { throw new ArgumentNullException();}
            if (partial == null) { throw new ArgumentNullException(); }
            if (identity == null) { throw new ArgumentNullException();}
            if (index == null) { throw new ArgumentNullException(); }

            From = from;
            Number = number;
            Screen = screen;
            Flags = flags;
            Partial = partial;
            Identity = identity;
            Index = index;
        }

        /// <summary>
        /// Skips null or empty values, so unset arguments do not appear.
        /// </summary>
        private static void Append(StringBuilder sb, string name, string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return;
            }
            sb.Append(name);
            sb.Append('=');
            sb.Append(value);
            sb.Append(';');
        }

        /// <summary>
        /// Lists only non-empty arguments as name=value pairs, each ended by a semicolon: From "A",
        /// Number "10" and Index "#" with the rest empty give "From=A;Number=10;Index=#;".
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            Append(sb, "From", From);
            Append(sb, "Number", Number);
            Append(sb, "Screen", Screen);
            Append(sb, "Flags", Flags);
            Append(sb, "Partial", Partial);
            Append(sb, "Identity", Identity);
            Append(sb, "Index", Index);

            return sb.ToString();
        }
    }
}
