namespace Mdws2ORM.Core
{
    /// <summary>
    /// What a query asks of a file: the file, the fields parameter sent to the service, and the
    /// field numbers in the order the reply must follow.
    /// </summary>
    public class QueryParam
    {
        public readonly string File;
        public readonly string FieldParam;
        public readonly string[] Fields;

        public QueryParam(string file, string fieldParam, string[] fields)
        {
            File = file;
            FieldParam = fieldParam;
            Fields = fields;
        }
    }
}
