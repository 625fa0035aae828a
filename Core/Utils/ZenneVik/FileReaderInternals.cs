/*
 * Groups serialized index entries into lists keyed by device, by signal or by GPS sentence type,
 * each list ordered by seqNo, and reads the stored records those entries point to through the
 * reader's stream methods. The grouping methods only rearrange entries and never touch the stream.
 * Fetch takes one of their lists and returns the records in list order, leaving out any entry
 * whose read or cast fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.Core;
using System.Runtime.Serialization.Formatters.Binary;
using Core.Utils.Types;

namespace Core.Utils.ZenneVik
{
    public partial class FileReader 
    {

        /*
         * Groups and lists
         */

        //Devices



        public IDictionary<String, List<SerializebleIndexEntry>> GroupEntriesByDevice(IDictionary<string, List<SerializebleIndexEntry>> signalHeaders)
        {
            // Merges the entries of every signal list into one list per device, so one device that
            // appears under several signals ends up with a single list.
            var listsByDevice = new Dictionary<String, List<SerializebleIndexEntry>>();
            foreach (var sig in signalHeaders)
            {
                var lst = sig.Value.GroupBy(x => x.device)
                        .Select(grp => grp.ToList())
                        .ToList();

                foreach (var sublst in lst)
                {
                    if (sublst.Count > 0)
                    {
                        List<SerializebleIndexEntry> existing;
                        if (listsByDevice.TryGetValue(sublst[0].device, out existing))
                        {
                            // When a device was already seen, the new group is appended and the
                            // whole list is sorted again by seqNo: for example, cam0 entries with
                            // seqNo 1 and 3 from one signal and seqNo 2 from another end up as 1,
                            // 2, 3.
                            listsByDevice[sublst[0].device] = existing.Concat(sublst).OrderBy(x => x.seqNo).ToList();
                        }
                        else
                        {
                            listsByDevice.Add(sublst[0].device, sublst.OrderBy(x => x.seqNo).ToList());
                        }
                    }
                }
            }
            return listsByDevice;
        }


        /// <summary>
        /// Single-list version: each device occurs once in the grouping, so Add never meets a
        /// duplicate key here.
        /// </summary>
        public IDictionary<String, List<SerializebleIndexEntry>> GroupEntriesByDevice(List<SerializebleIndexEntry> entries)
        { 
             var listsByDevice = new Dictionary<String, List<SerializebleIndexEntry>>();

             var lst = entries.GroupBy(x => x.device)
                            .Select(grp => grp.ToList())
                            .ToList();

                foreach (var sublst in lst)
                {
                    if (sublst.Count > 0)
                    {
                        listsByDevice.Add(sublst[0].device, sublst.OrderBy(x => x.seqNo).ToList());
                    }
                }

            return listsByDevice;
        }

        //Signals
        public IDictionary<String, List<SerializebleIndexEntry>> GroupEntriesBySignal(IDictionary<string, List<SerializebleIndexEntry>> signalHeaders)
        {
            var listBySignal = new Dictionary<String, List<SerializebleIndexEntry>>();
            foreach (var sig in signalHeaders)
            {
                var lst = sig.Value.GroupBy(x => x.signal)
                        .Select(grp => grp.ToList())
                        .ToList();

                foreach (var sublst in lst)
                {
                    // Add throws ArgumentException if the same signal name occurs under two keys
                    // of the input dictionary, because the lists are not merged as they are by
                    // device.
                    listBySignal.Add(sublst[0].signal, sublst.OrderBy(x => x.seqNo).ToList());
                }
            }
            return listBySignal;
        }

        //GPS
        public IDictionary<String, List<SerializebleIndexEntry>> GroupRawGPSBySentence(List<SerializebleIndexEntry> signalHeaders)
        {
            // The key is the first attribute of each entry, and entries are grouped by its exact
            // string value.
            var list = signalHeaders.GroupBy(x => x.attributes[0])
                        .Select(grp => grp.ToList())
                        .ToList();

            var listsByGps = new Dictionary<String, List<SerializebleIndexEntry>>();

            foreach (var sublst in list)
            {
                if (sublst.Count > 0)
                {
                    listsByGps.Add(sublst[0].attributes[0], sublst.OrderBy(x => x.seqNo).ToList());
                    // sublst[0] is the first entry of the group in input order, not the earliest
                    // after sorting by seqNo.
                    System.Console.WriteLine("Timestamp of first message: " + sublst[0].timestamp.ToString());
                }
            }
            return listsByGps;

        }

        /**
         * Generic fetch
         */

        public List<T> Fetch<T>(List<SerializebleIndexEntry> headers) where T : IMicrographInformation
        {
            // Reads through this reader's own stream.
            return Fetch<T>(headers, this);
        }

        public List<T> Fetch<T>(List<SerializebleIndexEntry> headers, FileReader reader) where T : IMicrographInformation
        {
            var data = new List<T>();

            foreach (var ele in headers)
            {
                try
                {
                    // Both GPS types are read with GetNextGPSFromStream, and every other type with
                    // GetNextEntrySignalFromStream, so T must match what the stream holds for
                    // these entries.
                    if (typeof(T) == typeof(SerializebleGPS))
                    {
                        object itm = reader.GetNextGPSFromStream(ele);
                        data.Add((T)itm);
                    }
                    else if (typeof(T) == typeof(SerializebleGPSInfo))
                    {
                        object itm = reader.GetNextGPSFromStream(ele);
                        data.Add((T)itm);
                    }
                    else
                    {
                        object itm = reader.GetNextEntrySignalFromStream(ele); 
                        data.Add((T)itm);
                    }
                }
                catch (Exception e)
                {
                    // A failed read or cast is only printed, and that entry is skipped, so the
                    // result can be shorter than headers.
                    Console.WriteLine(e);
                }
            }

            return data;
        }

    }
}
