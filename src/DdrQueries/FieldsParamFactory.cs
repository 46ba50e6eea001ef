using Mdws2ORM.Core;

namespace Mdws2ORM.DdrQueries
{
    public class FieldsParamFactory : IFieldsParamFactory
    {
        /// <summary>
        /// Fields are joined with ';' and no trailing separator, as the DDR commands expect: list
        /// ".01","2" gives "@;.01;2", get gives ".01;2".
        /// </summary>
        public string MakeListFieldsParam(string[] fields)
        {
            return "@;" + MakeGetFieldsParam(fields);
        }

        public string MakeGetFieldsParam(string[] fields)
        {
            return string.Join(";", fields);
        }
    }
}
