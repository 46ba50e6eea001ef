namespace Mdws2ORM.Core
{
    /// <summary>
    /// Makes the fields parameter of list and get calls from field numbers.
    /// </summary>
    public interface IFieldsParamFactory
    {
        string MakeListFieldsParam(string[] fields);

        string MakeGetFieldsParam(string[] fields);
    }
}
