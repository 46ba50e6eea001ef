/*
 * Fetches one record through the DDR GETS ENTRY call of the query service and turns the
 * caret-delimited reply into a single Entry. Execute retries the remote call up to four times,
 * then hands the reply lines to a parser. Order text file 100.008 gets its own parser that joins
 * the lines into one text field; all other files are parsed field by field in the order of
 * queryParam.Fields. A reply with no lines, or whose values are all empty, yields null rather than
 * an Entry.
 */
using System;
using System.Text;
using System.Threading;
using BMS.Utils;
using BMS.VistaIntegration.Data;
using Mdws2ORM.Core;
using Mdws2ORM.Exceptions;
using Mdws2ORM.QuerySvcService;

namespace Mdws2ORM.DdrQueries.Commands
{
    public static class DdrGetsEntryCommand
    {
        public static Entry? Execute(QuerySvcSoap client, QueryParam queryParam, GetParam getParam,
                                     VistASite vistaSite, string iens)
        {
            // iens must not be empty; it is made to end in a comma, so "5" becomes "5," and "3,5,"
            // stays as is.
            if (iens[iens.Length - 1] != ',')
            {
                iens = iens + ',';
            }

            int iteration = 0;
            TextArray textArray = new TextArray();
            // Four attempts at most. A thrown exception waits 5 seconds before the next try, while
            // a fault in the reply instead reconnects through Utils.IsAlive without waiting. The
            // fourth failure of either kind is traced and thrown.
            while (iteration < 4)
            {
                iteration++;
                try
                {
                    textArray = client.ddrGetsEntry(queryParam.File, iens, queryParam.FieldParam, getParam.Flags);
                }
                catch (Exception ex)
                {
                    if (iteration == 4)
                    {
                        Tracer.TraceMessage(vistaSite.Name + " - Get Iteration " + iteration + " exception. File: " + queryParam.File);
                        Tracer.TraceException(ex);
                        // Rethrown as is, so the original stack trace is kept.
                        throw;
                    }

                    Thread.Sleep(5 * 1000);
                    continue;
                }

                if (textArray.fault == null)
                {
                    return ProcessLines(queryParam, iens, textArray.text);
                }
                if (iteration == 4)
                {
                    Tracer.TraceMessage(vistaSite.Name + " - Get Iteration " + iteration + " Mdws fault. File: " + queryParam.File);
                    var qfex = new QueryFaultException(textArray.fault);
                    Tracer.TraceException(qfex);
                    throw qfex;
                }
                // The result of IsAlive is not checked; the next attempt runs whether the
                // reconnect worked or not.
                Mdws2ORM.DdrQueries.Commands.Utils.IsAlive(client, vistaSite);
            }

            return ProcessLines(queryParam, iens, textArray.text);
        }

        private static Entry? ProcessLines(QueryParam queryParam, string iens, string[] lines)
        {
            if (lines.Length == 0)
            {
                return null;
            }

            if (queryParam.File.Equals("100.008"))
            {
                return ProcessLinesForOrderText(queryParam, iens, lines);
            }

            var fields = new Entry.Field[queryParam.Fields.Length];
            bool isEmpty = true;
            string ien = string.Empty;
            int fieldIndex = 0;
            for (int i = 0; i < lines.Length; i++) //for each line
            {
                if (!lines[i].Contains("^"))
                {
                    continue;
                }
                var words = lines[i].Split('^');
                if (words.Length < 4)
                {
                    continue;
                }

                // Piece 2 is the record ien, piece 3 the field number and piece 4 the value, so
                // "x^12^.01^SMITH" gives ien "12", field ".01" and value "SMITH". The ien kept is
                // the one on the last data line.
                ien = words[1];
                string fieldIen = words[2];
                string value = words[3];
                // Data lines must come in the same order as queryParam.Fields; the first
                // out-of-order field number throws a DataException.
                if (fieldIen != queryParam.Fields[fieldIndex])
                {
                    throw new DataException(String.Format("Invalid input. Field ien {0} expected, but found {1}", queryParam.Fields[fieldIndex], fieldIen));
                }
                if (isEmpty && value != string.Empty)
                {
                    isEmpty = false;
                }
                fields[fieldIndex] = new Entry.Field(queryParam.Fields[fieldIndex], value);
                fieldIndex++;
            }

            if (isEmpty)
            {
                return null;
            }
            return new Entry(queryParam.File, ien, fields);
        }

        private static Entry? ProcessLinesForOrderText(QueryParam queryParam, string iens, string[] lines)
        {
            if (lines.Length == 0)
            {
                return null;
            }

            bool isEmpty = true;
            // The entry's ien comes from iens, not from the reply: it is the first comma piece of
            // iens.
            string ien = GetIenEntity(iens);
            var text = new StringBuilder();
            for (int i = 0; i < lines.Length; i++) //for each line
            {
                string value;
                if (lines[i].Contains("^"))
                {
                    var words = lines[i].Split('^');
                    // Only a line of exactly four pieces is reduced to its value piece; any other
                    // line, with or without carets, is kept whole.
                    value = (words.Length == 4) ? words[3] : lines[i];
                }
                else
                {
                    value = lines[i];
                }

                // Emptiness is judged before the marker filter below, so a reply holding only
                // marker lines such as "$$END$$" still returns an Entry, with empty text.
                if (isEmpty && value != string.Empty)
                {
                    isEmpty = false;
                }

                if (!string.IsNullOrEmpty(value) && !value.Equals("[Data]") && !value.Equals("[WORD PROCESSING]") && !value.Equals("$$END$$"))
                {
                    text.AppendLine(value);
                }
            }

            if (isEmpty)
            {
                return null;
            }
            // All kept lines become one field keyed by FieldParam, each line ended by a newline.
            return new Entry(queryParam.File, ien, new[] { new Entry.Field(queryParam.FieldParam, text.ToString()) });
        }

        /// <summary>
        /// Returns the part before the first comma, so "5,3," gives "5"; with no comma, or a comma
        /// first, the whole string is returned.
        /// </summary>
        private static string GetIenEntity(string iens)
        {
            int commaIndex = iens.IndexOf(',');
            if (commaIndex <= 0)
            {
                return iens;
            }
            return iens.Substring(0, commaIndex);
        }
    }
}
