/*
 * Fluent builder for ListParam that starts from a shared default flag string. DefaultFlags must be
 * assigned before the first builder is made. Each assignment also rebuilds DefaultParam from a
 * fresh builder, so DefaultParam stays null until then.
 */
using System;

namespace Mdws2ORM
{
    public class ListParamBuilder
    {
        private static string defaultFlags;

        internal static string DefaultFlags
        {
            get { return defaultFlags; }
            set
            {
                // Setting null stores null and then throws InvalidOperationException from the
                // builder constructor, leaving DefaultParam as it was.
                defaultFlags = value;
                defaultParam = new ListParamBuilder().Build();
            }
        }

        private static ListParam defaultParam;

        public static ListParam DefaultParam
        {
            get { return defaultParam; }
        }

        private string from = "";
        /// <summary>
        /// Field initializers run before the constructor body, so this copies DefaultFlags as it
        /// stands when the builder is created.
        /// </summary>
        private string flags = DefaultFlags;
        private string partial = "";
        private string index = "#";
        private string screen = "";
        private string identity = "";
        private string number = "";

        public ListParamBuilder()
        {
            if (DefaultFlags == null)
            {
                throw new InvalidOperationException("DefaultFlags must be set");
            }
        }

        public ListParamBuilder From(string value)
        {
            from = value;
            return this;
        }

        public ListParamBuilder Number(string value)
        {
            number = value;
            return this;
        }

        public ListParamBuilder Screen(string value)
        {
            screen = value;
            return this;
        }

        public ListParamBuilder Flags(string value)
        {
            flags = value;
            return this;
        }

        /// <summary>
        /// Concatenates with no separator: flags "A" plus "B" gives "AB".
        /// </summary>
        public ListParamBuilder AppendFlags(string value)
        {
            flags = flags + value;
            return this;
        }

        public ListParamBuilder Partial(string value)
        {
            partial = value;
            return this;
        }

        public ListParamBuilder Identity(string value)
        {
            identity = value;
            return this;
        }

        public ListParamBuilder Index(string value)
        {
            index = value;
            return this;
        }

        /// <summary>
        /// Any setter given null makes this throw ArgumentNullException from the ListParam
        /// constructor.
        /// </summary>
        public ListParam Build()
        {
            return new ListParam(from, number, screen, flags, partial, identity, index);
        }
    }
}
