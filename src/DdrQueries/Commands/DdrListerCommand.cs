/*
 * Lists records of a file through the DDR LISTER call of the query service and maps each reply
 * line to an Entry. When an identity is asked for, Execute first rewrites the query for files
 * 405.4 and 44.001. It then calls the service with the same four-attempt retry loop as the gets
 * command. Finally it picks one of three parsers using the same file and identity tests. Every
 * parser returns an array with one slot per reply line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Mdws2ORM.Core;
using Mdws2ORM.SessionFactory;
using Mdws2ORM.QuerySvcService;
using BMS.VistaIntegration.Data;
using System.Threading;
using BMS.Utils;
using Mdws2ORM.Exceptions;

namespace Mdws2ORM.DdrQueries.Commands
{
    public static class DdrListerCommand
    {
        public static IList<Entry> Execute(QuerySvcSoap client, QueryParam queryParam, ListParam listParam,
                                                VistASite vistaSite, string iens = "")
        {
            // An empty iens is passed through unchanged; otherwise it is made to end in a comma.
            if (iens.Length > 0 && iens[iens.Length - 1] != ',')
            {
                iens = iens + ',';
            }

            //DDR LISTER appends the IEN of first result to the ListParam identity;
            //The only known file to NOT behave this way is #405.4
            //When ListParam identity is not empty, must override Identity and FieldParam;
            if ((queryParam.File.Equals("405.4")) && (!string.IsNullOrEmpty(listParam.Identity)))
            {
                //Must remove ;100 to in FieldParam
                queryParam = new QueryParam(queryParam.File, queryParam.FieldParam.Replace(";100", string.Empty), queryParam.Fields);

                // The built string goes into the identity slot of the new ListParam, replacing the
                // caller's Identity, while the caller's Screen is kept.
                var screen = new StringBuilder();
                screen.Append("S X=\"\"");
                screen.Append(" I $D(^DG(405.4," + "Y" + ",\"W\",0))");
                screen.Append(" S a=\"\"");
                screen.Append(" F  S a=$O(^DG(405.4," + "Y" + ",\"W\",a))");
                screen.Append(" Q:a=\"\"");
                screen.Append("  I a>0 S X=a");
                screen.Append("  D EN^DDIOL(X)");
                listParam = new ListParam(listParam.From, listParam.Number, listParam.Screen, listParam.Flags,
                                          listParam.Partial, screen.ToString(), listParam.Index);
            }

            // For 44.001 only FieldParam is rewritten; the ListParam is passed on unchanged.
            if ((queryParam.File.Equals("44.001")) && (!string.IsNullOrEmpty(listParam.Identity)))
            {
                //Must remove ;2 to in FieldParam
                queryParam = new QueryParam(queryParam.File, queryParam.FieldParam.Replace(";2", string.Empty), queryParam.Fields);
            }
            int iteration = 0;
            TextArray textArray = new TextArray();
            // At most four attempts. An exception waits 5 seconds and retries, while a reply fault
            // reconnects through Utils.IsAlive and retries at once. The fourth failure is traced
            // and thrown, a fault being thrown as a QueryFaultException.
            while (iteration < 4)
            {
                iteration++;
                try
                {
                    textArray = client.ddrLister(queryParam.File, iens, queryParam.FieldParam, listParam.Flags,
                    listParam.Number, listParam.From, listParam.Partial,
                    listParam.Index, listParam.Screen, listParam.Identity);
                }
                catch (Exception ex)
                {
                    if (iteration == 4)
                    {
                        Tracer.TraceMessage(vistaSite.Name + " - List Iteration " + iteration + " exception. File: " + queryParam.File);
                        Tracer.TraceException(ex);
                        throw;
                    }

                    Thread.Sleep(5 * 1000);
                    continue;
                }

                if (textArray.fault == null)
                {
                    // For 405.4, listParam.Identity is now the built string, which is never empty,
                    // so this test still holds after the rewrite above.
                    if ((queryParam.File.Equals("405.4")) && (!string.IsNullOrEmpty(listParam.Identity)))
                    {
                        return ProcessLinesRoomBed(queryParam, textArray.text);
                    }

                    if ((queryParam.File.Equals("44.001")) && (!string.IsNullOrEmpty(listParam.Identity)))
                    {
                        return ProcessLinesClinicAppointment(queryParam, textArray.text);
                    }

                    return ProcessLines(queryParam, textArray.text);
                }
                if (iteration == 4)
                {
                    Tracer.TraceMessage(vistaSite.Name + " - List Iteration " + iteration + " Mdws fault. File: " + queryParam.File);
                    var qfex = new QueryFaultException(textArray.fault);
                    Tracer.TraceException(qfex);
                    throw qfex;
                }
                Mdws2ORM.DdrQueries.Commands.Utils.IsAlive(client, vistaSite);
            }

            if ((queryParam.File.Equals("405.4")) && (!string.IsNullOrEmpty(listParam.Identity)))
            {
                return ProcessLinesRoomBed(queryParam, textArray.text);
            }

            if ((queryParam.File.Equals("44.001")) && (!string.IsNullOrEmpty(listParam.Identity)))
            {
                return ProcessLinesClinicAppointment(queryParam, textArray.text);
            }

            return ProcessLines(queryParam, textArray.text);
        }
        
        /// <summary>
        /// Piece 1 of each line is the ien, and the later pieces fill queryParam.Fields by
        /// position: "12^SMITH^3" with fields .01 and 2 gives ien "12" and fields (.01, SMITH) and
        /// (2, 3). Pieces beyond the field count raise IndexOutOfRangeException, which is caught,
        /// so those pieces are dropped. Missing pieces leave default fields, and an empty line
        /// still yields an entry with an empty ien.
        /// </summary>
        private static IList<Entry> ProcessLines(QueryParam queryParam, string[] lines)
        {
            var entries = new Entry[lines.Length];
            for (int i = 0; i < lines.Length; i++) //for each line
            {
                var words = lines[i].Split('^');

                var fields = new Entry.Field[queryParam.Fields.Length];
                string ien = words[0];
                for (int j = 0; j < words.Length - 1; j++) //get FIELDs
                {
                    try
                    {
                        fields[j] = new Entry.Field(queryParam.Fields[j], words[j + 1]);
                    }
                    catch (IndexOutOfRangeException)
                    {
                        continue;
                    }
                }
                entries[i] = new Entry(queryParam.File, ien, fields);
            }
            return entries;
        }

        /// <summary>
        /// Accepts only lines of exactly four pieces and fills the first three fields by position,
        /// turning each tilde in the fourth piece into a comma, so "7^A^B^1~2" gives values A, B
        /// and "1,2". A skipped line leaves a default Entry, with null fields, in its slot.
        /// </summary>
        private static IList<Entry> ProcessLinesRoomBed(QueryParam queryParam, string[] lines)
        {
            var entries = new Entry[lines.Length];
            for (int i = 0; i < lines.Length; i++) //for each line
            {
                var words = lines[i].Split('^');
                if ((words == null) || (words.Length != 4))
                {
                    continue;
                }
                var fields = new Entry.Field[queryParam.Fields.Length];
                string ien = words[0];
                
                fields[0] = new Entry.Field(queryParam.Fields[0], words[1]);
                fields[1] = new Entry.Field(queryParam.Fields[1], words[2]);
                fields[2] = new Entry.Field(queryParam.Fields[2], (string.IsNullOrEmpty(words[3]) ? string.Empty : words[3].Replace('~', ',')));

                entries[i] = new Entry(queryParam.File, ien, fields);
            }
            return entries;
        }

        /// <summary>
        /// Works like the room-bed parser but for lines of exactly three pieces and two fields;
        /// "9^X^1~2" gives values X and "1,2".
        /// </summary>
        private static IList<Entry> ProcessLinesClinicAppointment(QueryParam queryParam, string[] lines)
        {
            var entries = new Entry[lines.Length];
            for (int i = 0; i < lines.Length; i++) //for each line
            {
                var words = lines[i].Split('^');
                if ((words == null) || (words.Length != 3))
                {
                    continue;
                }
                var fields = new Entry.Field[queryParam.Fields.Length];
                string ien = words[0];

                fields[0] = new Entry.Field(queryParam.Fields[0], words[1]);
                fields[1] = new Entry.Field(queryParam.Fields[1], (string.IsNullOrEmpty(words[2]) ? string.Empty : words[2].Replace('~', ',')));

                entries[i] = new Entry(queryParam.File, ien, fields);
            }
            return entries;
        }
    }
}
