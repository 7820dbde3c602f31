using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using OpenMcdf;

namespace Evverio.Tests
{
    /// <summary>
    /// Writes a schedule file (an OLE compound file) in the layouts that RecordCollection and the
    /// record classes read: a "   19" storage holding TBkndTask, TBkndRsc, TBkndAssn and
    /// TBkndCons, each with FixedMeta, FixedData, VarMeta and Var2Data.
    /// </summary>
    public class ScheduleFileBuilder
    {
        /// <summary>
        /// One record. Size and Offset go into its FixedMeta entry, followed by Meta, and Data goes
        /// into FixedData. Var holds (uid, item code, bytes) triples for VarMeta and Var2Data. An
        /// Offset of -1 means the block's real position in FixedData is used.
        /// </summary>
        class Block
        {
            public int Size;
            public int Offset = -1;
            public byte[] Data;
            public byte[] Meta;
            public List<Tuple<int, int, byte[]>> Var = new List<Tuple<int, int, byte[]>>();
        }

        // Meta entry length (INode.MetaSize) of each record kind.
        static readonly Dictionary<string, int> Depth = new Dictionary<string, int>
        {
            { "TBkndTask", 47 }, { "TBkndRsc", 37 }, { "TBkndAssn", 34 }, { "TBkndCons", 10 }
        };

        /// <summary>
        /// Queued blocks per kind, kept in call order, which is also their order in FixedData.
        /// </summary>
        readonly Dictionary<string, List<Block>> kinds = new Dictionary<string, List<Block>>();
        /// <summary>
        /// The list that took the most recent block, so Entry can reach that block whatever its
        /// kind.
        /// </summary>
        List<Block> last;

        public ScheduleFileBuilder()
        {
            // Every kind gets a list, so Save writes all four storages even when one has no
            // blocks.
            foreach (string kind in Depth.Keys)
                kinds[kind] = new List<Block>();
        }

        /// <summary>
        /// The committed samples/Sample.mpp: a summary with two subtasks (one finished, one with
        /// notes and two resources), a linked task and a milestone.
        /// </summary>
        public static ScheduleFileBuilder Sample()
        {
            DateTime monday = new DateTime(2026, 11, 30);
            // Worked duration: 24000 tenths of a minute is 2400 minutes, or 40 hours. Tasks are
            // queued out of ID order (50 first), so FixedData holds them in that order.
            return new ScheduleFileBuilder()
                .Task(50, 5, 1, "Prototype review", monday.AddDays(11).AddHours(17), monday.AddDays(11).AddHours(17), 0, 7, 0, 0, 0, true, null)
                .Task(10, 1, 1, "Design phase", monday.AddHours(8), monday.AddDays(4).AddHours(17), 24000, 7, 60, 150000, 2400000, false, null)
                .Task(30, 3, 2, "Draft specification", monday.AddDays(2).AddHours(8), monday.AddDays(4).AddHours(17), 14400, 7, 40, 90000, 1440000, false,
                      @"{\rtf1\ansi Call the client before the review.}")
                .Task(20, 2, 2, "Gather requirements", monday.AddHours(8), monday.AddDays(1).AddHours(17), 9600, 7, 100, 60000, 960000, false, null)
                .Task(40, 4, 1, "Build prototype", monday.AddDays(7).AddHours(8), monday.AddDays(11).AddHours(17), 24000, 7, 0, 200000, 2400000, false, null)
                .Resource(1, "Alice")
                .Resource(2, "Bob")
                .Assignment(1, 30, 1)
                .Assignment(2, 30, 2)
                .Link(40, 50, 1);
        }

        public ScheduleFileBuilder Task(int uid, int id, short outline, string name, DateTime start, DateTime finish,
            int duration, short durationUnits, short percent, double cost, double work, bool milestone, string notes)
        {
            // The fields written below total 256 bytes: 88 before the dates, 24 for the six dates,
            // 56 up to the last empty date, 32 for work and 56 for cost.
            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            w.Write(uid);
            w.Write(id);
            w.Write(new byte[16]);                  // header, base, start and end times
            w.Write(new byte[16]);                  // reserved
            w.Write(outline);
            w.Write(new byte[18]);
            w.Write(duration);
            w.Write(durationUnits);
            w.Write(duration);                      // actual duration
            w.Write(0);                             // remaining duration
            w.Write(duration);                      // baseline duration
            w.Write(durationUnits);
            w.Write((short)0);
            w.Write(new byte[6]);
            // Each date takes 4 bytes from Date. The actual start and finish are written as empty
            // dates, and the baseline repeats the planned start and finish.
            w.Write(Date(start));
            w.Write(Date(finish));
            w.Write(Date(DateTime.MinValue));       // actual start
            w.Write(Date(DateTime.MinValue));       // actual finish
            w.Write(Date(start));                   // baseline start
            w.Write(Date(finish));                  // baseline finish
            w.Write(new byte[8]);
            w.Write((short)0);
            w.Write(percent);
            w.Write(new byte[4]);
            w.Write(new byte[2]);
            w.Write(Date(DateTime.MinValue));
            w.Write(new byte[14]);
            w.Write(new byte[8]);
            w.Write(new byte[4]);
            w.Write(0);
            w.Write(Date(DateTime.MinValue));
            // Actual and remaining values are split by percent. For example, cost 90000 at 40
            // percent gives an actual of 36000 and a remaining of 54000.
            w.Write(work);                          // work, baseline, actual, remaining
            w.Write(work);
            w.Write(work * percent / 100);
            w.Write(work - work * percent / 100);
            w.Write(cost);                          // cost, fixed, actual, remaining, baseline, overtime
            w.Write(0d);
            w.Write(cost * percent / 100);
            w.Write(cost - cost * percent / 100);
            w.Write(cost);
            w.Write(0d);
            w.Write(0d);
            // Meta is the part of each FixedMeta entry after size and offset. Only its first byte
            // is set, to 0x20 for a milestone.
            byte[] meta = new byte[Depth["TBkndTask"] - 8];
            meta[0] = (byte)(milestone ? 0x20 : 0);
            Block block = Add("TBkndTask", data.ToArray(), meta);
            // A name is stored as UTF-16 with a two-byte terminator under item code 11. Notes are
            // stored as ASCII with a one-byte terminator under code 144. A null name or null notes
            // adds no item.
            if (name != null)
                block.Var.Add(Tuple.Create(uid, 11, Encoding.Unicode.GetBytes(name + "\0")));
            if (notes != null)
                block.Var.Add(Tuple.Create(uid, 144, Encoding.ASCII.GetBytes(notes + "\0")));
            return this;
        }

        public ScheduleFileBuilder Resource(int uid, string name)
        {
            // The resource record is 188 bytes: the uid twice, 12 zero bytes, two empty dates and
            // 160 zero bytes.
            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            w.Write(uid);
            w.Write(uid);
            w.Write(new byte[12]);
            w.Write(Date(DateTime.MinValue));
            w.Write(Date(DateTime.MinValue));
            w.Write(new byte[160]);
            Block block = Add("TBkndRsc", data.ToArray(), new byte[Depth["TBkndRsc"] - 8]);
            // The name is always added. A null name concatenates to just the terminator.
            block.Var.Add(Tuple.Create(uid, 1, Encoding.Unicode.GetBytes(name + "\0")));
            return this;
        }

        public ScheduleFileBuilder Assignment(int uid, int taskUid, int resourceUid)
        {
            // The assignment record is 142 bytes: its uid, the task uid, the resource uid and 130
            // zero bytes.
            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            w.Write(uid);
            w.Write(taskUid);
            w.Write(resourceUid);
            w.Write(new byte[130]);
            Add("TBkndAssn", data.ToArray(), new byte[Depth["TBkndAssn"] - 8]);
            return this;
        }

        /// <summary>
        /// A link drawn from the first task to the second; type is the ItemType number.
        /// </summary>
        public ScheduleFileBuilder Link(int fromUid, int toUid, short type)
        {
            // The link record is 20 bytes: a zero int, the two task uids, the type as a short and
            // six zero bytes.
            MemoryStream data = new MemoryStream();
            BinaryWriter w = new BinaryWriter(data);
            w.Write(0);
            w.Write(fromUid);
            w.Write(toUid);
            w.Write(type);
            w.Write(new byte[6]);
            Add("TBkndCons", data.ToArray(), new byte[Depth["TBkndCons"] - 8]);
            return this;
        }

        /// <summary>
        /// Overrides the size and offset that FixedMeta gives for the last block added.
        /// </summary>
        public ScheduleFileBuilder Entry(int size, int offset)
        {
            // Changes only the most recent block. Before any block is added, last is null and this
            // throws.
            last[last.Count - 1].Size = size;
            last[last.Count - 1].Offset = offset;
            return this;
        }

        Block Add(string kind, byte[] data, byte[] meta)
        {
            Block block = new Block { Size = data.Length, Data = data, Meta = meta };
            last = kinds[kind];
            last.Add(block);
            return block;
        }

        /// <summary>
        /// Encodes a date as two shorts: the time in tenths of a minute since midnight, then the
        /// day count from the base date in the code. For example, 17:00 gives 10200.
        /// DateTime.MinValue is written as 0 and -1 instead.
        /// </summary>
        static byte[] Date(DateTime d)
        {
            MemoryStream s = new MemoryStream();
            BinaryWriter w = new BinaryWriter(s);
            if (d == DateTime.MinValue)
            {
                w.Write((short)0);
                w.Write((short)-1);
            }
            else
            {
                w.Write((short)((d.Hour * 60 + d.Minute) * 10));
                w.Write((short)(d.Date - new DateTime(1983, 12, 31)).Days);
            }
            return s.ToArray();
        }

        public void Save(string path)
        {
            using (RootStorage root = RootStorage.Create(path))
            {
                // Every record kind goes under this one storage. A file without it is what the
                // loader's error test expects to be named.
                OpenMcdf.Storage data = root.CreateStorage("   19");
                foreach (KeyValuePair<string, List<Block>> kind in kinds)
                    Write(data.CreateStorage(kind.Key), kind.Value, Depth[kind.Key]);
            }
        }

        static void Write(OpenMcdf.Storage storage, List<Block> blocks, int depth)
        {
            MemoryStream fixedMeta = new MemoryStream(), fixedData = new MemoryStream();
            MemoryStream varMeta = new MemoryStream(), varData = new MemoryStream();
            BinaryWriter fm = new BinaryWriter(fixedMeta), fd = new BinaryWriter(fixedData);
            BinaryWriter vm = new BinaryWriter(varMeta), vd = new BinaryWriter(varData);
            int varCount = 0;
            foreach (Block b in blocks)
                varCount += b.Var.Count;
            // The FixedMeta header is four ints with the block count third. The VarMeta header is
            // six ints with the item count third and sixth.
            fm.Write(0); fm.Write(0); fm.Write(blocks.Count); fm.Write(0);
            vm.Write(0); vm.Write(0); vm.Write(varCount); vm.Write(0); vm.Write(0); vm.Write(varCount);
            foreach (Block b in blocks)
            {
                // Each FixedMeta entry is depth bytes long: size, offset, then depth - 8 meta
                // bytes. For tasks, 47 leaves 39 meta bytes.
                fm.Write(b.Size);
                // The default offset is FixedData's length before this block is appended, which is
                // exactly where the block starts.
                fm.Write(b.Offset >= 0 ? b.Offset : (int)fixedData.Length);
                fm.Write(b.Meta, 0, depth - 8);
                fd.Write(b.Data);
                foreach (Tuple<int, int, byte[]> item in b.Var)
                {
                    // Each VarMeta entry is 8 bytes: the uid in 16 bits, a zero byte, the item
                    // code byte and the Var2Data offset.
                    vm.Write((short)item.Item1);
                    vm.Write((byte)0);
                    vm.Write((byte)item.Item2);
                    // The offset is taken before the length prefix is written, so it points at
                    // that prefix.
                    vm.Write((int)varData.Length);
                    vd.Write(item.Item3.Length);
                    vd.Write(item.Item3);
                }
            }
            Put(storage, "FixedMeta", fixedMeta);
            Put(storage, "FixedData", fixedData);
            Put(storage, "VarMeta", varMeta);
            Put(storage, "Var2Data", varData);
        }

        static void Put(OpenMcdf.Storage storage, string name, MemoryStream content)
        {
            // WriteTo copies the whole buffer whatever the memory stream's position, so no rewind
            // is needed.
            using (CfbStream stream = storage.CreateStream(name))
                content.WriteTo(stream);
        }
    }
}
