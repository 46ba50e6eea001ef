/*
 * Runs a lister call through the SOAP client and turns the tagged text it returns into Entry
 * objects. Execute first normalizes the iens and, for files 405.4 and 44.001 when an identifier is
 * given, rewrites the field and list parameters before the call. After the fault check, those two
 * cases parse caret-delimited lines of four or six pieces and group them by ien. Every other query
 * goes through TextParser.GetLines, and ProcessLines then expects each entry's fields as
 * consecutive lines in the order of queryParam.Fields.
 */
using BMS.VistaIntegration.Data;
using Mdws2ORM.Core;
using Mdws2ORM.Exceptions;
using Mdws2ORM.QuerySvcService;
using Mdws2ORM.RpcQueries.Commands.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mdws2ORM.RpcQueries.Commands
{
    public static class ListerCommand
    {
        public static IList<Entry> Execute(QuerySvcSoap client, QueryParam queryParam, ListParam listParam, VistASite vistaSite, string iens = "")
        {
            // The iens must end in a comma, so "5" becomes "5," while an empty iens stays empty
            // and is passed on unchanged.
            if (iens.Length > 0)
            {
                if (iens[iens.Length - 1] != ',')
                {
                    iens += ",";
                }
            }

            // Build a fieldParam term because GetsEntry does not provide some line information when the fields list is empty or when fields such as .01 are explicitly requested.
            if(queryParam.File.Equals("405.4") && !string.IsNullOrEmpty(listParam.Identity))
            {
                // Removes every "100;" from the field list and keeps File and Fields as they are,
                // so "1;100;" becomes "1;".
                queryParam = new QueryParam(queryParam.File, queryParam.FieldParam.Replace("100;", string.Empty), queryParam.Fields);
            }

            if (queryParam.File.Equals("44.001") && !string.IsNullOrEmpty(listParam.Identity))
            {
                // Removes every "2;" from the field list, because the identifier logic built below
                // writes out lines that stand in for field 2.
                queryParam = new QueryParam(queryParam.File, queryParam.FieldParam.Replace("2;", string.Empty), queryParam.Fields);

                // M code passed as the identifier: for each entry it joins the first pieces of the
                // slot nodes of the listed clinic, whose ien the iens holds, into a comma-led string
                // and writes it out as Y^2^X, so it comes back looking like field 2.
                string clinic = iens.Trim(',');
                string logic = "S X=\"\" I $D(^SC(" + clinic + ",\"S\",Y,1)) S I=0 F  S I=$O(^SC(" + clinic + ",\"S\",Y,1,I)) Q:+I=0  S X=X_\",\"_$P(^(I,0),U) D EN^DDIOL(Y_U_2_U_X)";

                // Only Identity is replaced by the M logic; every other list setting is copied
                // over unchanged.
                listParam = new ListParam(listParam.From, listParam.Number, listParam.Screen, listParam.Flags, listParam.Partial, logic, listParam.Index);
            }

            var response = client.LIST_DIC(queryParam.File, iens, queryParam.FieldParam, listParam.Flags, listParam.Number,
                listParam.From, listParam.Partial, listParam.Index, listParam.Screen, listParam.Identity);
            // The fault check has to come before results[0] is read, so a faulted response never
            // reaches the parsing below.
            RpcUtilities.CheckForFault(response);

            // Only the first result is used, and its text holds every returned line.
            var tagged = response.results[0];
            if (RpcUtilities.IsResultEmpty(tagged))
            {
                // An empty result gives an empty array rather than null, so callers can always
                // enumerate what comes back.
                return new Entry[0];
            }

            // Return results for ROOM-BED file with multiple ^ delimiters.
            if (queryParam.File.Equals("405.4") && !string.IsNullOrEmpty(listParam.Identity))
            {
                Dictionary<string, List<Line>> linesByIen = GetLinesRoomBed(tagged.text, queryParam.Fields);
                return ProcessLinesRoomBed(linesByIen, queryParam);
            }

            // Return results for ClinicAppointment file with multiple ^ delimiters.
            if (queryParam.File.Equals("44.001") && !string.IsNullOrEmpty(listParam.Identity))
            {
                Dictionary<string, List<Line>> linesByIen = GetLinesClinicAppointment(tagged.text, queryParam.Fields);
                return ProcessLinesClinicAppointment(linesByIen, queryParam);
            }

            var lines = TextParser.GetLines(tagged.text);
            // This general path has no per-file fixes; the shape of the lines has to match
            // queryParam.Fields exactly.
            return ProcessLines(queryParam, lines);
        }

        #region LIST_ROOM methods
        private static Entry.Field GetField(Line line)
        {
            return new Entry.Field(line.Field, line.Value);
        }

        /// <summary>
        /// Reads the lines in blocks of fields.Length, one block per entry. The ien and file come
        /// from the block's first line. Each later line must carry the queried file and the next
        /// expected field, otherwise a DataException is thrown. For example, with Fields
        /// {".01","2"}, the lines (ien 3, .01) and (ien 3, 2) become one entry with two fields.
        /// </summary>
        private static IList<Entry> ProcessLines(QueryParam queryParam, IEnumerable<Line> lines)
        {
            IList<Entry> entries = new List<Entry>();

            string[] fields = queryParam.Fields;

            IEnumerator<Line> enumerator = lines.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Get the ien from the first tagged line and use that in our entity
                Line line = enumerator.Current;
                string ien = line.Ien;
                string file = line.File;

                Entry.Field[] mappedLines = new Entry.Field[fields.Length];

                mappedLines[0] = GetField(line);
                for (var i = 1; i < fields.Length; i++)
                {
                    // The return value of MoveNext is not checked here, so the line count is
                    // expected to be a whole multiple of fields.Length.
                    enumerator.MoveNext();
                    line = enumerator.Current;
                    if (line.File != queryParam.File)
                    {
                        throw new DataException(string.Format("Invalid input. File number {0} expected, but found {1}", queryParam.File, line.File));
                    }
                    if (line.Field != fields[i])
                    {
                        throw new DataException(string.Format("Invalid input. Field ien {0} expected, but found {1}", fields[i], line.Field));
                    }
                    mappedLines[i] = GetField(line);
                }

                entries.Add(new Entry(file, ien, mappedLines));
            }

            return entries;
        }
        #endregion

        #region LIST_ROOM - ROOM-BED methods
        /// <summary>
        /// Splits the text into lines and then into caret pieces, skipping blank lines. A
        /// four-piece line is kept only when its third piece is one of the queried fields, and its
        /// pieces are used as they stand. A six-piece line drops its second and third pieces. Any
        /// other piece count is ignored.
        /// </summary>
        private static Dictionary<string, List<Line>> GetLinesRoomBed(string text, string[] queryFields)
        {
            List<Line> collection = new List<Line>();

            var lines = text.Split('\n').ToList();

            string[] data = null;
            foreach (var line in lines)
            {
                if (!string.IsNullOrEmpty(line))
                {
                    data = line.Split('^');

                    // Protect the integrity of the RoomBed.IENS by removing the additional lines included in the original results.
                    if (data != null && data.Length == 4 && queryFields.Contains(data[2]))
                    {
                        collection.Add(new Line(data[0], data[1], data[2], data[3]));
                    }
                    if (data != null && data.Length == 6)
                    {
                        // Substring(1) removes the first character of the last piece, so ",A,B"
                        // becomes "A,B".
                        collection.Add(new Line(data[0], data[3], data[4], data[5].Substring(1)));
                    }
                }
            }

            // Sorts by the ien parsed as a long, so "5" comes before "12", then by field, and
            // groups the lines under each ien. An ien that is not numeric makes long.Parse throw.
            return collection.OrderBy(a => long.Parse(a.Ien)).ThenBy(a => a.Field).GroupBy(b => b.Ien).ToDictionary(group => group.Key, group => group.ToList());
        }

        /// <summary>
        /// Builds one entry per ien from its grouped lines, in their sorted order. The file number
        /// comes from param rather than from the lines.
        /// </summary>
        private static IList<Entry> ProcessLinesRoomBed(Dictionary<string, List<Line>> lines, QueryParam param)
        {
            IList<Entry> entries = new List<Entry>();

            List<Entry.Field> mappedLines = null;
            foreach (var ien in lines.Keys)
            {
                mappedLines = new List<Entry.Field>();
                foreach (var line in lines[ien])
                {
                    mappedLines.Add(GetField(line));
                }

                // Protect against null references by adding empty fields when the entry is missing a value.
                if (mappedLines.Count < param.Fields.Length)
                {
                    // At most one empty field is added, and it is named after the third queried
                    // field. For example, with three queried fields and two lines found, the entry
                    // gets Fields[2] with an empty value.
                    mappedLines.Add(new Entry.Field(param.Fields[2], string.Empty));
                }

                entries.Add(new Entry(param.File, ien, mappedLines.ToArray()));
            }

            return entries;
        }
        #endregion

        #region LIST_ROOM - HOSPITAL LOCATION - CLINIC AVAILABILITY methods
        /// <summary>
        /// Parses the same way as the room-bed case: four-piece lines are kept when their field was
        /// queried, six-piece lines lose their second and third pieces and the first character of
        /// their value, and other lines are ignored.
        /// </summary>
        private static Dictionary<string, List<Line>> GetLinesClinicAppointment(string text, string[] queryFields)
        {
            List<Line> collection = new List<Line>();

            var lines = text.Split('\n').ToList();

            string[] data = null;
            foreach (var line in lines)
            {
                if (!string.IsNullOrEmpty(line))
                {
                    data = line.Split('^');

                    // Protect the integrity of the ClinicAppointment.IENS by removing the empty line included in the original results.
                    if (data != null && data.Length == 4 && queryFields.Contains(data[2]))
                    {
                        collection.Add(new Line(data[0], data[1], data[2], data[3]));
                    }
                    if (data != null && data.Length == 6)
                    {
                        collection.Add(new Line(data[0], data[3], data[4], data[5].Substring(1)));
                    }
                }
            }

            // Iens are sorted as numbers, so "10" comes after "9".
            return collection.OrderBy(a => long.Parse(a.Ien)).ThenBy(a => a.Field).GroupBy(b => b.Ien).ToDictionary(group => group.Key, group => group.ToList());
        }

        /// <summary>
        /// Builds one entry per ien in the same way as the room-bed case, but the padding field is
        /// named after the second queried field.
        /// </summary>
        private static IList<Entry> ProcessLinesClinicAppointment(Dictionary<string, List<Line>> lines, QueryParam param)
        {
            IList<Entry> entries = new List<Entry>();

            List<Entry.Field> mappedLines = null;
            foreach (var ien in lines.Keys)
            {
                mappedLines = new List<Entry.Field>();
                foreach (var line in lines[ien])
                {
                    mappedLines.Add(GetField(line));
                }

                // Protect against null references by adding empty fields when the entry is missing a value.
                if (mappedLines.Count < param.Fields.Length)
                {
                    // For example, with two queried fields and only one line found for an ien, the
                    // entry gets Fields[1] with an empty value.
                    mappedLines.Add(new Entry.Field(param.Fields[1], string.Empty));
                }

                entries.Add(new Entry(param.File, ien, mappedLines.ToArray()));
            }

            return entries;
        }
        #endregion
    }
}
