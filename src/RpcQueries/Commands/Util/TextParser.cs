/*
 * Splits a reply text lazily into Line records, one per newline-ended line of the form
 * file^ien^field^value. For example, "200^5^.01^SMITH\n" gives file "200", ien "5", field ".01"
 * and value "SMITH". Every line, the last included, must end in '\n' and hold at least three
 * carets.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;

namespace Mdws2ORM.RpcQueries.Commands.Util
{
    public struct  Line
    {
        public readonly string File;
        public readonly string Ien;
        public readonly string Field;
        public readonly string Value;

        public Line(string file, string ien, string field, string value)
        {
            File = file;
            Ien = ien;
            Field = field;
            Value = value;
        }
    }

    public static class TextParser
    {
        public static IEnumerable<Line> GetLines(string text)
        {
            int len = text.Length;
            int startIndex = 0;
            while (startIndex < len)
            {
                int nlIndex = text.IndexOf('\n', startIndex);

                int fileIndex = text.IndexOf('^', startIndex) + 1;
                int ienIndex = text.IndexOf('^', fileIndex) + 1;
                int fieldIndex = text.IndexOf('^', ienIndex) + 1;
                // The value stops at a fourth caret in the same line or else at the newline, so
                // any later pieces are dropped and a '\r' before the newline stays in the value.
                int valueIndex = text.IndexOf('^', fieldIndex, (nlIndex - fieldIndex) + 1);
                if (valueIndex == -1)
                {
                    valueIndex = nlIndex;
                }

                var file = text.Substring(startIndex, fileIndex - startIndex - 1);
                var ien = text.Substring(fileIndex, ienIndex - fileIndex - 1);
                var field = text.Substring(ienIndex, fieldIndex - ienIndex - 1);
                var value = text.Substring(fieldIndex, valueIndex - fieldIndex);
                yield return new Line(file, ien, field, value);
                startIndex = nlIndex + 1;
            }

        }
    }
}
