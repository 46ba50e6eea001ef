/*
 * Holds one record as read from the service: its file number, its ien and its field values. Each
 * Field pairs a field number with its raw string value.
 */
namespace Mdws2ORM
{
    public struct Entry
    {
        public readonly string File;
        public readonly string Ien;
        public readonly Field[] Fields;

        public Entry(string file, string ien, Field[] fields)
        {
            File = file;
            Ien = ien;
            Fields = fields;
        }

        public struct Field
        {
            public readonly string FieldIen;
            public readonly string Value;

            public Field(string fieldIen, string value)
            {
                FieldIen = fieldIen;
                Value = value;
            }
        }
    }
}
