namespace MPPDataLayer {
    using System;
    
    
    /// <summary>
    /// Represents one fixed-layout record. Instances are ordered by SequenceNumber, so sorting a
    /// list of them sorts by sequence and ignores every other field.
    /// </summary>
    public class BinaryRecord : INode, System.IComparable {
        
        private int siblingIndex;
        
        private int sequenceNumber;
        
        private System.DateTime headerTime;
        
        private System.DateTime baseTime;
        
        private System.DateTime startTime;
        
        private System.DateTime endTime;
        
        private int reserved1;
        
        private int reserved2;
        
        private int reserved3;
        
        private byte[] reservedBytes1;
        
        private short channel;
        
        private byte[] reservedBytes2;
        
        private int quantity;
        
        private short category;
        
        private int level;
        
        private int volume;
        
        private int offset;
        
        private short side;
        
        private short status;
        
        private byte[] reservedBytes3;
        
        private System.DateTime createdTime;
        
        private System.DateTime receivedTime;
        
        private System.DateTime updatedTime;
        
        private System.DateTime expiryTime;
        
        private System.DateTime settledTime;
        
        private System.DateTime openedTime;
        
        private System.DateTime closedTime;
        
        private System.DateTime auxiliaryTime;
        
        private short priorityCode;
        
        private short routeCode;
        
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
        
        private double bidPrice;
        
        private double askPrice;
        
        private double lastPrice;
        
        private double highPrice;
        
        private double lowPrice;
        
        private double openPrice;
        
        private double closePrice;
        
        private double averagePrice;
        
        private double turnover;
        
        private double amount;
        
        private double trailingValue;
        
        private string symbol = "";
        
        private string description = "";
        
        private bool hasExtension = false;
        
        internal BinaryRecord() {
        }
        
        /// <summary>
        ///Reads the fixed portion of this row.
        ///</summary>
        public void SaveTo(System.IO.Stream stream) {
            // The reader is not disposed. Disposing a BinaryReader also closes the stream passed
            // to it, and leaving it open lets the caller keep reading the same stream.
            System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
            // Fields are read in file order, little-endian, with no seeking. Every read or skip
            // moves the position on, so adding, removing or resizing any read shifts every field
            // after it. The full fixed portion is 256 bytes: 8 bytes of ints, 64 bytes across 16
            // dates, 102 reserved and skipped bytes, 88 bytes across 11 doubles, and the remaining
            // shorts and ints.
            siblingIndex = reader.ReadInt32();
            sequenceNumber = reader.ReadInt32();
            // Each date is stored as two 16-bit values in 4 bytes. C# evaluates arguments left to
            // right, so the first ReadInt16 is always the first argument passed to ToDateTime.
            headerTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            baseTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            startTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            endTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            // These reserved fields are read only to move past their bytes. Nothing exposes them.
            reserved1 = reader.ReadInt32();
            reserved2 = reader.ReadInt32();
            reserved3 = reader.ReadInt32();
            // ReadBytes returns fewer bytes than asked for at end of stream instead of throwing.
            // The fixed-size reads (ReadInt16, ReadInt32, ReadDouble) throw EndOfStreamException
            // there instead.
            reservedBytes1 = reader.ReadBytes(4);
            channel = reader.ReadInt16();
            // This skip is 18 bytes, which puts quantity at offset 60.
            reservedBytes2 = reader.ReadBytes(18);
            quantity = reader.ReadInt32();
            category = reader.ReadInt16();
            level = reader.ReadInt32();
            volume = reader.ReadInt32();
            offset = reader.ReadInt32();
            side = reader.ReadInt16();
            status = reader.ReadInt16();
            reservedBytes3 = reader.ReadBytes(6);
            createdTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            receivedTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            updatedTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            expiryTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            settledTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            openedTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            closedTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            auxiliaryTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            priorityCode = reader.ReadInt16();
            routeCode = reader.ReadInt16();
            groupCode = reader.ReadInt16();
            laneCode = reader.ReadInt16();
            reservedBytes4 = reader.ReadBytes(2);
            modifiedTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            // This 14-byte gap comes after modifiedTime and puts cancelledTime at offset 148.
            reservedBytes5 = reader.ReadBytes(14);
            cancelledTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            sentTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            reservedBytes6 = reader.ReadBytes(4);
            index = reader.ReadInt32();
            recordTime = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
            // The 11 doubles close the fixed portion. They take 88 bytes, from offset 168 to 256.
            bidPrice = reader.ReadDouble();
            askPrice = reader.ReadDouble();
            lastPrice = reader.ReadDouble();
            highPrice = reader.ReadDouble();
            lowPrice = reader.ReadDouble();
            openPrice = reader.ReadDouble();
            closePrice = reader.ReadDouble();
            averagePrice = reader.ReadDouble();
            turnover = reader.ReadDouble();
            amount = reader.ReadDouble();
            trailingValue = reader.ReadDouble();
        }
        
        /// <summary>
        ///Reads the flag byte of this record.
        ///</summary>
        public void LoadFrom(System.IO.Stream stream) {
            // ReadByte returns -1 at end of stream. Because -1 has every bit set, that case also
            // sets hasExtension.
            int c = stream.ReadByte();
            // Only bit 0x20 is examined. The flag is only ever set here and never cleared, so
            // calling this again cannot turn it off.
            if ((c & 32) != 0) {
                hasExtension = true;
            }
        }
        
        /// <summary>
        /// The code picks the decoder: 11 is decoded as Unicode into Symbol, and 144 as ASCII into
        /// Description. Any other code is ignored, and the bytes are dropped.
        /// </summary>
        public void SetBytes(int c, byte[] e) {
            switch (c) {
                case 11:
                    symbol = StringDecoder.DecodeUnicode(e);
                    break;
                case 144:
                    description = StringDecoder.DecodeAscii(e);
                    break;
            }
        }
        
        public bool HasFlag(int c) {
            // This is true for every code of 256 or more, whatever this record holds.
            return c >= 256;
        }
        
        /// <summary>
        /// This is the same constant for every instance and does not depend on the data read.
        /// </summary>
        public int FormatCode {
            get {
                return 47;
            }
        }
        
        /// <summary>
        /// These fixed answers do not depend on the data read: IsActive is always true, IsDeleted
        /// is always false, and UniqueId is always -1.
        /// </summary>
        public bool IsActive {
            get {
                return true;
            }
        }
        
        public int SiblingIndex {
            get {
                return siblingIndex;
            }
        }
        
        public bool IsDeleted {
            get {
                return false;
            }
        }
        
        public int UniqueId {
            get {
                return -1;
            }
        }
        
        int INode.Depth {
            get {
                return FormatCode;
            }
        }
        
        bool INode.IsVisible {
            get {
                return IsActive;
            }
        }
        
        bool INode.IsExpanded {
            get {
                return IsDeleted;
            }
        }
        
        public int CompareTo(object obj) {
            // A null argument fails this test too, so it throws instead of sorting first.
            if (obj is BinaryRecord) {
                // This compares by the int value only, so records with equal sequence numbers
                // compare as 0 and their relative order after an unstable sort is not defined.
                return SequenceNumber.CompareTo(((BinaryRecord)(obj)).SequenceNumber);
            }
            throw new System.ArgumentException("object is not a TBkndTask");
        }
        
        /// <summary>
        /// The default is the empty string until SetBytes receives code 11 or the setter is used.
        /// </summary>
        public string Symbol {
            get {
                return symbol;
            }
            set {
                symbol = value;
            }
        }
        
        /// <summary>
        /// The default is the empty string until SetBytes receives code 144 or the setter is used.
        /// </summary>
        public string Description {
            get {
                return description;
            }
            set {
                description = value;
            }
        }
        
        public int SequenceNumber {
            get {
                return sequenceNumber;
            }
        }
        
        public System.DateTime ReceivedTime {
            get {
                return receivedTime;
            }
        }
        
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
        
        public short Channel {
            get {
                return channel;
            }
        }
        
        public int Quantity {
            get {
                return quantity;
            }
        }
        
        public short Category {
            get {
                return category;
            }
        }
        
        public int Level {
            get {
                return level;
            }
        }
        
        public int Volume {
            get {
                return volume;
            }
        }
        
        public int Offset {
            get {
                return offset;
            }
        }
        
        public short Side {
            get {
                return side;
            }
        }
        
        public short Status {
            get {
                return status;
            }
        }
        
        public System.DateTime CreatedTime {
            get {
                return createdTime;
            }
        }
        
        public System.DateTime UpdatedTime {
            get {
                return updatedTime;
            }
        }
        
        public System.DateTime ExpiryTime {
            get {
                return expiryTime;
            }
        }
        
        public System.DateTime SettledTime {
            get {
                return settledTime;
            }
        }
        
        public System.DateTime OpenedTime {
            get {
                return openedTime;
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
        
        public short RouteCode {
            get {
                return routeCode;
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
        
        public int Index {
            get {
                return index;
            }
        }
        
        public double BidPrice {
            get {
                return bidPrice;
            }
        }
        
        public double AskPrice {
            get {
                return askPrice;
            }
        }
        
        public double LastPrice {
            get {
                return lastPrice;
            }
        }
        
        public double HighPrice {
            get {
                return highPrice;
            }
        }
        
        public double LowPrice {
            get {
                return lowPrice;
            }
        }
        
        public double OpenPrice {
            get {
                return openPrice;
            }
        }
        
        public double ClosePrice {
            get {
                return closePrice;
            }
        }
        
        public double AveragePrice {
            get {
                return averagePrice;
            }
        }
        
        public double Turnover {
            get {
                return turnover;
            }
        }
        
        public double Amount {
            get {
                return amount;
            }
        }
        
        /// <summary>
        /// This is set only by LoadFrom, from bit 0x20 of the flag byte, and it stays false if
        /// LoadFrom is never called.
        /// </summary>
        public bool HasExtension {
            get {
                return hasExtension;
            }
        }
    }
}
