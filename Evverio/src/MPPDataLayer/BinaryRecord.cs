/*
 * Decodes one record from a fixed binary layout into typed values that the properties expose
 * read-only, except Name and Notes. Code in the same assembly creates the record and calls
 * ReadFixedData to consume the 256-byte fixed block. It may call ReadFixedMeta for the flag byte
 * and pass variable-length blocks to SetBytes, which fills Name and Notes. The fixed block is read
 * field by field in one set order, so each field's offset is the sum of the sizes before it.
 * CompareTo orders records by Id alone.
 */
namespace MPPDataLayer {
    using System;
    
    
    /// <summary>
    /// Represents one fixed-layout record. Instances are ordered by Id, so sorting a
    /// list of them sorts by id and ignores every other field.
    /// </summary>
    public class BinaryRecord : INode, System.IComparable {
        
        /// <summary>
        /// First int32 of the fixed block, at offset 0, exposed as Key; it is separate from id.
        /// </summary>
        private int key;
        
        /// <summary>
        /// Second int32, at offset 4; CompareTo uses it and no other field.
        /// </summary>
        private int id;
        
        /// <summary>
        /// The four time fields fill offsets 8 to 23, each built from two int16 values; every
        /// DateTime field holds default(DateTime) until ReadFixedData runs.
        /// </summary>
        private System.DateTime headerTime;
        
        private System.DateTime baseTime;
        
        private System.DateTime startTime;
        
        private System.DateTime endTime;
        
        /// <summary>
        /// These reserved values are read only so the reader steps past their bytes; they fill
        /// offsets 24 to 35.
        /// </summary>
        private int reserved1;
        
        private int reserved2;
        
        private int reserved3;
        
        private byte[] reservedBytes1;
        
        private short outlineLevel;
        
        private byte[] reservedBytes2;
        
        private int duration;
        
        private short durationUnits;
        
        private int actualDuration;
        
        private int remainingDuration;
        
        private int baselineDuration;
        
        private short baselineDurationUnits;
        
        private short status;
        
        private byte[] reservedBytes3;
        
        private System.DateTime start;
        
        private System.DateTime finish;
        
        private System.DateTime actualStart;
        
        private System.DateTime actualFinish;
        
        private System.DateTime baselineStart;
        
        private System.DateTime baselineFinish;
        
        private System.DateTime closedTime;
        
        private System.DateTime auxiliaryTime;
        
        private short priorityCode;
        
        private short percentComplete;
        
        private short groupCode;
        
        private short laneCode;
        
        private byte[] reservedBytes4;
        
        private System.DateTime modifiedTime;
        
        private byte[] reservedBytes5;
        
        private System.DateTime cancelledTime;
        
        private System.DateTime sentTime;
        
        private byte[] reservedBytes6;
        
        private int index;
        
        private System.DateTime recordTime;
        
        /// <summary>
        /// The doubles from here down to trailingValue are eight bytes each and close the fixed
        /// block.
        /// </summary>
        private double work;
        
        private double baselineWork;
        
        private double actualWork;
        
        private double remainingWork;
        
        private double cost;
        
        private double fixedCost;
        
        private double actualCost;
        
        private double remainingCost;
        
        private double baselineCost;
        
        private double overtimeCost;
        
        private double trailingValue;
        
        /// <summary>
        /// Starts empty, so Name and Notes are not null before SetBytes runs, though the setters
        /// can still assign null.
        /// </summary>
        private string name = "";
        
        private string notes = "";
        
        private bool isMilestone = false;
        
        /// <summary>
        /// Internal, so only code in this assembly can create a record; every field keeps its
        /// default until the Read methods run.
        /// </summary>
        internal BinaryRecord() {
        }
        
        /// <summary>
        ///Reads the fixed portion of this row.
        ///</summary>
        public void ReadFixedData(System.IO.Stream stream) {
            // The reader is never disposed, and disposing a BinaryReader would close the stream,
            // so the stream stays open for the caller. Each value is read little-endian.
            System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
            // Each read advances the stream, so the order of these statements is the layout.
            // Example: 4+4+16+12+4+2+18 puts duration at 60, and the whole method consumes 256
            // bytes. If the stream ends early, a numeric read throws EndOfStreamException and
            // leaves the fields read so far set.
            key = reader.ReadInt32();
            id = reader.ReadInt32();
            // C# evaluates arguments left to right, so the first int16 read becomes the first
            // argument to ToDateTime.
            headerTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            baseTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            startTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            endTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            reserved1 = reader.ReadInt32();
            reserved2 = reader.ReadInt32();
            reserved3 = reader.ReadInt32();
            // ReadBytes returns a shorter array instead of throwing when the stream ends; only the
            // next numeric read would throw.
            reservedBytes1 = reader.ReadBytes(4);
            outlineLevel = reader.ReadInt16();
            // This skip is 18 bytes, which puts duration at offset 60.
            reservedBytes2 = reader.ReadBytes(18);
            duration = reader.ReadInt32();
            durationUnits = reader.ReadInt16();
            actualDuration = reader.ReadInt32();
            remainingDuration = reader.ReadInt32();
            baselineDuration = reader.ReadInt32();
            baselineDurationUnits = reader.ReadInt16();
            status = reader.ReadInt16();
            // Status ends at offset 82; these six bytes move start to offset 88, and the eight
            // dates after it end at 120.
            reservedBytes3 = reader.ReadBytes(6);
            start = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            finish = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            actualStart = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            actualFinish = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            baselineStart = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            baselineFinish = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            closedTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            auxiliaryTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            // The four int16 codes sit at offsets 120, 122, 124 and 126.
            priorityCode = reader.ReadInt16();
            percentComplete = reader.ReadInt16();
            groupCode = reader.ReadInt16();
            laneCode = reader.ReadInt16();
            // Two bytes put modifiedTime at 130; the 14-byte skip after it puts cancelledTime at
            // 148 and sentTime at 152.
            reservedBytes4 = reader.ReadBytes(2);
            modifiedTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            reservedBytes5 = reader.ReadBytes(14);
            cancelledTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            sentTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            reservedBytes6 = reader.ReadBytes(4);
            // index sits at offset 160 and recordTime at 164.
            index = reader.ReadInt32();
            recordTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            // Eleven doubles follow, at offsets 168 to 255, so the block ends at exactly 256
            // bytes.
            work = reader.ReadDouble();
            baselineWork = reader.ReadDouble();
            actualWork = reader.ReadDouble();
            remainingWork = reader.ReadDouble();
            cost = reader.ReadDouble();
            fixedCost = reader.ReadDouble();
            actualCost = reader.ReadDouble();
            remainingCost = reader.ReadDouble();
            baselineCost = reader.ReadDouble();
            overtimeCost = reader.ReadDouble();
            trailingValue = reader.ReadDouble();
        }
        
        /// <summary>
        ///Reads the flag byte of this record.
        ///</summary>
        public void ReadFixedMeta(System.IO.Stream stream) {
            // ReadByte returns -1 at end of stream. Because -1 has every bit set, that case also
            // sets isMilestone.
            int c = stream.ReadByte();
            // Only bit 0x20 is tested, and the other bits are ignored. The flag is set here but
            // never cleared, so a second call cannot turn it back to false.
            if ((c & 32) != 0) {
                isMilestone = true;
            }
        }
        
        /// <summary>
        /// The number picks the decoder: 11 is decoded as Unicode into Name, and 144 as ASCII into
        /// Notes. Any other number is ignored, and the bytes are dropped.
        /// </summary>
        public void SetBytes(int number, byte[] buffer) {
            // A second call with the same number replaces the earlier string.
            switch (number) {
                case 11:
                    name = StringDecoder.DecodeUnicode(buffer);
                    break;
                case 144:
                    notes = StringDecoder.DecodeAscii(buffer);
                    break;
            }
        }
        
        /// <summary>
        /// The 256 threshold equals the number of bytes ReadFixedData consumes, so a block of this
        /// size can hold the whole fixed layout.
        /// </summary>
        public bool AcceptsBlock(int size) {
            // This is true for every size of 256 or more, whatever this record holds.
            return size >= 256;
        }
        
        /// <summary>
        /// A constant that does not depend on anything read.
        /// </summary>
        public int MetaSize {
            get {
                return 47;
            }
        }
        
        /// <summary>
        /// These fixed answers do not depend on the data read: HasVarData is always true, IsGrouped
        /// is always false, and GroupKey is always -1.
        /// </summary>
        public bool HasVarData {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Returns the offset-0 int32, which is zero until ReadFixedData runs.
        /// </summary>
        public int Key {
            get {
                return key;
            }
        }
        
        public bool IsGrouped {
            get {
                return false;
            }
        }
        
        public int GroupKey {
            get {
                return -1;
            }
        }
        
        /// <summary>
        /// These explicit INode members forward to the public properties, so both routes return the
        /// same value.
        /// </summary>
        int INode.MetaSize {
            get {
                return MetaSize;
            }
        }
        
        bool INode.HasVarData {
            get {
                return HasVarData;
            }
        }
        
        bool INode.IsGrouped {
            get {
                return IsGrouped;
            }
        }
        
        /// <summary>
        /// A null argument fails the type test and throws ArgumentException. Example: ids 3 and 7
        /// give a negative result, so the id-3 record sorts first.
        /// </summary>
        public int CompareTo(object obj) {
            if (obj is BinaryRecord) {
                // This compares by the int value only, so records with equal ids
                // compare as 0 and their relative order after an unstable sort is not defined.
                return Id.CompareTo(((BinaryRecord)(obj)).Id);
            }
            throw new System.ArgumentException("object is not a TBkndTask");
        }
        
        /// <summary>
        /// Filled by SetBytes with number 11, or directly by this setter.
        /// </summary>
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        
        /// <summary>
        /// Filled by SetBytes with number 144, or directly by this setter.
        /// </summary>
        public string Notes {
            get {
                return notes;
            }
            set {
                notes = value;
            }
        }
        
        /// <summary>
        /// Sort key for CompareTo; it comes from offset 4, not from Key.
        /// </summary>
        public int Id {
            get {
                return id;
            }
        }
        
        /// <summary>
        /// Date read at offset 92; it is separate from EndTime, which comes from offset 20.
        /// </summary>
        public System.DateTime Finish {
            get {
                return finish;
            }
        }
        
        /// <summary>
        /// Date read at offset 16; it is separate from Start, which comes from offset 88.
        /// </summary>
        public System.DateTime StartTime {
            get {
                return startTime;
            }
        }
        
        public System.DateTime EndTime {
            get {
                return endTime;
            }
        }
        
        /// <summary>
        /// Raw int16 at offset 40, returned as read.
        /// </summary>
        public short OutlineLevel {
            get {
                return outlineLevel;
            }
        }
        
        /// <summary>
        /// Raw int32 at offset 60 with no scaling; its unit code is returned separately by
        /// DurationUnits from offset 64.
        /// </summary>
        public int Duration {
            get {
                return duration;
            }
        }
        
        public short DurationUnits {
            get {
                return durationUnits;
            }
        }
        
        public int ActualDuration {
            get {
                return actualDuration;
            }
        }
        
        public int RemainingDuration {
            get {
                return remainingDuration;
            }
        }
        
        /// <summary>
        /// Int32 at offset 74; its unit code comes from offset 78.
        /// </summary>
        public int BaselineDuration {
            get {
                return baselineDuration;
            }
        }
        
        public short BaselineDurationUnits {
            get {
                return baselineDurationUnits;
            }
        }
        
        /// <summary>
        /// Int16 at offset 80, returned without decoding.
        /// </summary>
        public short Status {
            get {
                return status;
            }
        }
        
        public System.DateTime Start {
            get {
                return start;
            }
        }
        
        public System.DateTime ActualStart {
            get {
                return actualStart;
            }
        }
        
        public System.DateTime ActualFinish {
            get {
                return actualFinish;
            }
        }
        
        public System.DateTime BaselineStart {
            get {
                return baselineStart;
            }
        }
        
        public System.DateTime BaselineFinish {
            get {
                return baselineFinish;
            }
        }
        
        public System.DateTime ClosedTime {
            get {
                return closedTime;
            }
        }
        
        public short PriorityCode {
            get {
                return priorityCode;
            }
        }
        
        /// <summary>
        /// Raw int16 at offset 122, with no range check.
        /// </summary>
        public short PercentComplete {
            get {
                return percentComplete;
            }
        }
        
        public short GroupCode {
            get {
                return groupCode;
            }
        }
        
        public short LaneCode {
            get {
                return laneCode;
            }
        }
        
        public System.DateTime ModifiedTime {
            get {
                return modifiedTime;
            }
        }
        
        public System.DateTime CancelledTime {
            get {
                return cancelledTime;
            }
        }
        
        public System.DateTime SentTime {
            get {
                return sentTime;
            }
        }
        
        /// <summary>
        /// Int32 at offset 160; it plays no part in ordering, which uses Id.
        /// </summary>
        public int Index {
            get {
                return index;
            }
        }
        
        /// <summary>
        /// The work and cost values are returned exactly as read, with no unit conversion.
        /// </summary>
        public double Work {
            get {
                return work;
            }
        }
        
        public double BaselineWork {
            get {
                return baselineWork;
            }
        }
        
        public double ActualWork {
            get {
                return actualWork;
            }
        }
        
        public double RemainingWork {
            get {
                return remainingWork;
            }
        }
        
        public double Cost {
            get {
                return cost;
            }
        }
        
        public double FixedCost {
            get {
                return fixedCost;
            }
        }
        
        public double ActualCost {
            get {
                return actualCost;
            }
        }
        
        public double RemainingCost {
            get {
                return remainingCost;
            }
        }
        
        public double BaselineCost {
            get {
                return baselineCost;
            }
        }
        
        public double OvertimeCost {
            get {
                return overtimeCost;
            }
        }
        
        /// <summary>
        /// This is set only by ReadFixedMeta, from bit 0x20 of the flag byte, and it stays false if
        /// ReadFixedMeta is never called.
        /// </summary>
        public bool IsMilestone {
            get {
                return isMilestone;
            }
        }
    }
}
