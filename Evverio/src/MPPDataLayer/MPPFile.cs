/*
 * Reads one kind of fixed-layout binary record from a ProjectStorage and exposes the records as
 * typed objects. RecordCollection gets a record type from RecordFactory by the storage's name and
 * walks the FixedMeta entry table to find each block's offset and size in FixedData. For every
 * block that type accepts, it creates a fresh record, lets it parse its bytes and indexes it by
 * Key or GroupKey. When the type reports variable data, VarMeta and Var2Data entries are gathered
 * per key and passed in through SetBytes, and then the records are sorted by their own CompareTo.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using Storage;


namespace MPPDataLayer
{
	#region Task
	/// <summary>
	/// Holds one task block; because IsGrouped is true, RecordCollection files each task record in
	/// a list under its uniqueID instead of under Key.
	/// </summary>
	public class TaskRecord : INode, IComparable
	{
		internal TaskRecord ()
		{}

		/// <summary>
		/// Reads from the stream's current position, which Load has already set to the block's
		/// offset. The unknown_ runs are read so that later fields land in place: percComplete
		/// starts at byte 54, after 20 bytes of IDs and dates and 34 unknown bytes.
		/// </summary>
		public void ReadFixedData (System.IO.Stream metaData)
		{
			System.IO.BinaryReader reader;
			reader = new System.IO.BinaryReader (metaData);

			this.taskID       = reader.ReadInt32 ();
			this.uniqueID     = reader.ReadInt32 ();
			this.level        = reader.ReadInt32 ();
			// C# evaluates arguments left to right, so the first Int16 is the time of day and the
			// second the day number; the same holds for finishDate.
			this.startDate    = DateConverter.ToDateTime (reader.ReadInt16 (), reader.ReadInt16 ());
			this.finishDate   = DateConverter.ToDateTime (reader.ReadInt16 (), reader.ReadInt16 ());
			this.unknown_1    = reader.ReadBytes (34);
			this.percComplete = reader.ReadDouble ();
			this.taskDuration = reader.ReadDouble ();
			this.workHours    = reader.ReadDouble ();
			this.unknown_2    = reader.ReadBytes (8);
			this.cost         = reader.ReadDouble ();
			this.unknown_3    = reader.ReadBytes (8);
			this.baseline     = reader.ReadDouble ();
			this.remaining    = reader.ReadDouble ();
			this.unknown_4    = reader.ReadBytes (24);
		}

		/// <summary>
		/// Load passes the 26 bytes left of each 34-byte meta entry here, and they are ignored.
		/// </summary>
		public void ReadFixedMeta(System.IO.Stream stream)
		{
		}

		public void SetBytes(int VarKey, byte[] val)
		{
		}

		/// <summary>
		/// 142 is exactly the number of bytes ReadFixedData consumes, so Load skips any shorter
		/// block rather than parsing it.
		/// </summary>
		public bool AcceptsBlock (int size)
		{
			return size >= 142;
		}

		#region Object members

		public int MetaSize
		{
			// The loader reads meta entries of this many bytes, their size and offset included;
			// zero disables loading.
			get { return 34; }  // No of bytes.
		}

		public bool HasVarData
		{
			get	{ return false; }
		}

		public int Key
		{
			get { return TaskId; }
		}

		public bool IsGrouped
		{
			get { return true; }

		}

		/// <summary>
		/// Load adds the record to the list stored under this value's string form, and GetChildren
		/// returns that list.
		/// </summary>
		public int GroupKey
		{
			get { return uniqueID; }
		}

		int INode.MetaSize
		{
			get { return MetaSize; }
		}

		bool INode.HasVarData
		{
			get { return HasVarData; }
		}

		bool INode.IsGrouped
		{
			get { return IsGrouped; }
		}
		  
		/// <summary>
		/// Every task record compares equal to every other, so the Sort at the end of Load gives
		/// them no defined order.
		/// </summary>
		public int CompareTo(object obj)
		{
			return 0;
		}

		#endregion

		#region properties

		public int TaskId
		{
			get { return taskID; }
		}

		public int Level
		{
			get { return level; }
		}

		public System.DateTime StartDate
		{
			get { return startDate; }
		}

		public System.DateTime FinishDate
		{
			get { return finishDate; }
		}

		public double PercentComplete
		{
			get { return percComplete; }
		}

		public double Duration
		{
			get { return taskDuration; }
		}

		public double WorkHours
		{
			get { return workHours; }
		}

		public double Cost
		{
			get { return cost; }
		}

		public double Baseline
		{
			get { return baseline; }
		}

		public double Remaining
		{
			get { return remaining; }
		}

		#endregion properties

		#region Task variables
		private int taskID;
		private int uniqueID;
		private int level;
		private System.DateTime startDate;
		private System.DateTime finishDate;
		private byte[] unknown_1;
		private double percComplete;
		private double taskDuration;
		private double workHours;
		private byte[] unknown_2;
		private double cost;
		private byte[] unknown_3;
		private double baseline;
		private double remaining;
		private byte[] unknown_4;
		#endregion
	}
    #endregion Task

	#region Calendar

	/// <summary>
	/// MetaSize 0 makes Load return before it opens any stream, so a collection of this type holds
	/// no records.
	/// </summary>
	public class CalendarRecord : INode, IComparable
	{
		internal CalendarRecord() {}

		public void ReadFixedData(Stream metaData)
		{}

		public void ReadFixedMeta (Stream data)
		{}
		public void SetBytes(int vkey, byte[] vr)
		{}

		public bool AcceptsBlock (int size)
		{
			return false;
		}
		public int MetaSize
		{
			get { return 0; }  // No of bytes.
		}

		public bool HasVarData
		{
			get	{ return true; }
		}

		public int Key
		{
			get { return -1; }
		}

		public bool IsGrouped
		{
			get { return false; }

		}

		public int GroupKey
		{
			get { return -1; }
		}

		int INode.MetaSize
		{
			get { return MetaSize; }
		}

		bool INode.HasVarData
		{
			get { return HasVarData; }
		}

		bool INode.IsGrouped
		{
			get { return IsGrouped; }
		}
		  
		public int CompareTo(object obj)
		{
			return 0;
		}
	}
	#endregion Calendar

	#region Record collection

	/// <summary>
	/// Reads every record of one storage's type in its constructor and keeps two views: records, in
	/// load order until the final sort, and lookup, keyed by the string form of Key or GroupKey.
	/// </summary>
	public class RecordCollection : IEnumerable
	{
		private string name;
		private ArrayList records;
		/// <summary>
		/// Values are single INode records for ungrouped types and ArrayLists of records for
		/// grouped ones.
		/// </summary>
		private Hashtable lookup;

		public RecordCollection (ProjectStorage storage)
		{
			records = new ArrayList ();
			lookup = new Hashtable ();
			Load (storage);
		}

		/// <summary>
		/// Works in two passes: the first collects clamped locations with their meta blocks, and
		/// the second parses each block the type accepts. Variable data and sorting come only after
		/// both passes.
		/// </summary>
		private void Load (ProjectStorage storage)
		{
			name = storage.Name;
			// This first instance answers only type-level questions such as MetaSize and
			// AcceptsBlock; each accepted block gets its own new instance below.
			INode record = RecordFactory.CreateRecord (storage.Name);
			// A record type with MetaSize 0 has no fixed layout, so the collection stays empty.
			if (record.MetaSize == 0)
			{
				return;
			}

			Stream metaStream = storage.OpenStream ("FixedMeta");
			Stream dataStream = storage.OpenStream ("FixedData");
			// The header is four Int32 values (16 bytes), and only the third, the entry count, is
			// kept.
			BinaryReader reader = new BinaryReader (metaStream, Encoding.ASCII);
			reader.ReadInt32 ();
			reader.ReadInt32 ();
			int count = reader.ReadInt32 ();
			reader.ReadInt32 ();

			ArrayList locations = new ArrayList ();
			ArrayList metaBlocks = new ArrayList ();
			int dataLength = (int)dataStream.Length;
			int remaining = 0;

			for (int i = 0; i < count; i++)
			{
				int size = reader.ReadInt32 ();
				int offset = reader.ReadInt32 ();
				// Each meta entry is MetaSize bytes long, of which the size and offset just read take
				// 8.
				byte[] metaBlock = reader.ReadBytes (record.MetaSize - 8);
				// Entries pointing outside the data stream are dropped with their meta block.
				if (offset < 0 || offset > dataLength)
				{
					continue;
				}
				// A negative or overlong size is cut to what is left. With dataLength 1000 and
				// offset 900, a size of 200 becomes 100, and an offset equal to dataLength gives
				// size 0.
				remaining = dataLength - offset;
				if (size < 0 || size > remaining)
				{
					size = remaining;
				}
				// locations and metaBlocks grow together, so the index in the next loop pairs each
				// location with its own meta block.
				locations.Add (new RecordLocation (offset, size));
				metaBlocks.Add (metaBlock);
			}

			int index = 0;
			foreach (RecordLocation location in locations)
			{
				// A rejected block is skipped but still advances index, so later blocks keep the
				// right meta block.
				if (record.AcceptsBlock (location.Size))
				{
					// A new instance per block keeps records from sharing fields.
					record = RecordFactory.CreateRecord (storage.Name);
					// All records read through the same data stream, so its position is reset to
					// the block's offset before each parse.
					dataStream.Seek (location.Offset, SeekOrigin.Begin);
					record.ReadFixedData (dataStream);
					record.ReadFixedMeta (new MemoryStream ((byte[])metaBlocks[index]));
					records.Add (record);

					// Grouped records are kept in lists under GroupKey so several can share a
					// key; others replace any earlier record with the same Key.
					if (record.IsGrouped)
					{
						// Keys are stored as strings, so the indexer and GetChildren convert their
						// int argument the same way.
						ArrayList group = (ArrayList)lookup[record.GroupKey.ToString ()];
						if (group == null)
						{
							group = new ArrayList ();
							lookup[record.GroupKey.ToString ()] = group;
						}
						group.Add (record);
					}
					else
					{
						lookup[record.Key.ToString ()] = record;
					}
				}
				index++;
			}

			metaStream.Close ();
			dataStream.Close ();

			// Uses the last record created, so variable data is applied only when that record type
			// reports HasVarData.
			if (record.HasVarData)
			{
				Hashtable varData = LoadVarData (ref storage);
				foreach (INode item in records)
				{
					// A record with no variable-data entry keeps its defaults.
					foreach (RecordData data in (ArrayList)varData[item.Key] ?? new ArrayList ())
					{
						item.SetBytes (data.Type, data.Data);
					}
				}
			}

			// Sorting happens after lookup is built, so it changes only enumeration order.
			records.Sort ();
		}

		/// <summary>
		/// Builds a table from record key to the list of (type, bytes) entries found for it, in
		/// VarMeta order.
		/// </summary>
		private Hashtable LoadVarData (ref ProjectStorage storage)
		{
			Stream metaStream = storage.OpenStream ("VarMeta");
			Stream dataStream = storage.OpenStream ("Var2Data");
			BinaryReader metaReader = new BinaryReader (metaStream, Encoding.ASCII);
			BinaryReader dataReader = new BinaryReader (dataStream, Encoding.ASCII);

			// The header is six Int32 values (24 bytes); the third is the entry count and the
			// sixth a capacity hint.
			metaReader.ReadInt32 ();
			metaReader.ReadInt32 ();
			int count = metaReader.ReadInt32 ();
			metaReader.ReadInt32 ();
			metaReader.ReadInt32 ();
			int capacity = metaReader.ReadInt32 ();

			long dataLength = dataStream.Length;
			// Each entry takes 8 bytes, so a 424-byte VarMeta stream holds at most (424 - 24) / 8
			// = 50 entries after the header.
			long maxEntries = (metaStream.Length - metaStream.Position) / 8;
			// capacity only sizes the Hashtable. Clamping it keeps the header from asking for a
			// negative size, which the Hashtable constructor rejects, or an oversized one.
			if (capacity < 0 || capacity > maxEntries)
			{
				capacity = (int)Math.Min (maxEntries, int.MaxValue);
			}

			Hashtable table = new Hashtable (capacity);
			for (int i = 0; i < count; i++)
			{
				// Entry layout: Int16 record key, one skipped byte, a type byte, then an Int32
				// offset into Var2Data.
				int key = metaReader.ReadInt16 ();
				metaReader.ReadByte ();
				int type = metaReader.ReadByte ();
				int offset = metaReader.ReadInt32 ();
				if (offset < 0 || offset > dataLength)
				{
					continue;
				}
				dataStream.Seek (offset, SeekOrigin.Begin);
				// Each data item is an Int32 length followed by that many bytes.
				int length = dataReader.ReadInt32 ();
				long available = dataLength - dataStream.Position;
				// An out-of-range length is cut to the bytes left. With dataLength 100 and offset
				// 90, the prefix leaves the position at 94, so a length of 50 becomes 6.
				if (length < 0 || length > available)
				{
					length = (int)Math.Max (0, available);
				}
				byte[] data = dataReader.ReadBytes (length);

				ArrayList list = (ArrayList)table[key];
				if (list == null)
				{
					list = new ArrayList ();
					table[key] = list;
				}
				list.Add (new RecordData (type, data));
			}

			metaStream.Close ();
			dataStream.Close ();
			return table;
		}

		public IEnumerator GetEnumerator ()
		{
			return records.GetEnumerator ();
		}

		/// <summary>
		/// Returns the record stored under the key's string form, or null when there is none; this
		/// holds for ungrouped types, whose lookup values are records.
		/// </summary>
		public INode this[int uniqueID]
		{
			get { return (INode)lookup[uniqueID.ToString ()]; }
		}

		/// <summary>
		/// Returns the list of grouped records sharing this group key, or null when no record had
		/// it.
		/// </summary>
		public ArrayList GetChildren (int uniqueID)
		{
			return (ArrayList)lookup[uniqueID.ToString ()];
		}

		public int Count
		{
			get { return records.Count; }
		}

		public string Name
		{
			get { return name; }
		}

		private class RecordLocation
		{
			private int offset;
			private int size;

			public RecordLocation (int offset, int size)
			{
				this.offset = offset;
				this.size = size;
			}

			public int Offset
			{
				get { return offset; }
			}

			public int Size
			{
				get { return size; }
			}
		}

		private class RecordData
		{
			private int type;
			private byte[] data;

			public RecordData (int type, byte[] data)
			{
				this.type = type;
				this.data = data;
			}

			public int Type
			{
				get { return type; }
			}

			public byte[] Data
			{
				get { return data; }
			}
		}
	}
	#endregion Record collection

	#region Block Factory

	/// <summary>
	/// Maps a storage name to a new record of the matching class; any name not listed returns null.
	/// </summary>
	class RecordFactory
	{
		private RecordFactory ()
		{}

		public static INode CreateRecord (String name)
		{
			INode block = null;

			switch (name)
			{
				case "TBkndCal":
				{
					block = new CalendarRecord ();
					break;
				}
				case "TBkndRsc":
				{
					block = new ResourceRecord ();
					break;
				}
				case "TBkndAssn":
				{
					block = new TaskRecord ();
					break;
				}
				case "TBkndCons":
				{
					block = new ConstraintRecord ();
					break;
				}
				case "TBkndTask":
				{
					block = new BinaryRecord ();
					break;
				}
				case "TBkndOutlCode":
				{
					block = new OutlineCodeRecord ();
					break;
				}
			}

			return block;
		}
	}
	#endregion Block Factory

	//
	//======================================================================
	public class ConstraintRecord : INode, IComparable
	{
		internal ConstraintRecord () {}

		/// <summary>
		/// Reads 20 bytes: pred_uid, succ_uid, lagHrs, inds, inds2 and flags, in that order.
		/// </summary>
		public void ReadFixedData(System.IO.Stream metaData)
		{
			System.IO.BinaryReader reader;
			reader = new System.IO.BinaryReader(metaData);

			pred_uid    = reader.ReadInt32();
			succ_uid    = reader.ReadInt32();
			lagHrs      = reader.ReadInt32();

			inds        = reader.ReadInt16();
			inds2       = reader.ReadInt16();

			flags       = reader.ReadInt32();
		}

		public void ReadFixedMeta(System.IO.Stream var)
		{}
		public void SetBytes(int VarKey, byte[] val)
		{}
		public bool AcceptsBlock(int size)
		{
			// Blocks shorter than the 20 bytes ReadFixedData reads are skipped.
			return size >= 20;
		}

		/// <summary>
		/// 10 is the 8 bytes of size and offset plus a 2-byte block, which ReadFixedMeta ignores.
		/// </summary>
		public int MetaSize
		{
			get { return 10; }  // No of bytes.
		}

		public bool HasVarData
		{
			get	{ return false; }
		}

		public int Key
		{
			get { return pred_uid; }
		}

		public bool IsGrouped
		{
			get { return true; }

		}

		/// <summary>
		/// Constraints sharing a succ_uid end up in one list under it in lookup. Key (pred_uid) is
		/// not used for indexing because IsGrouped is true.
		/// </summary>
		public int GroupKey
		{
			get { return succ_uid; }
		}

		int INode.MetaSize
		{
			get { return MetaSize; }
		}

		bool INode.HasVarData
		{
			get { return HasVarData; }
		}

		bool INode.IsGrouped
		{
			get { return IsGrouped; }
		}
		  
		/// <summary>
		/// Orders by succ_uid, the same value used as GroupKey; comparing with any other type
		/// throws ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is ConstraintRecord)
			{
				return TaskId.CompareTo (((ConstraintRecord)obj).TaskId);
			}
			else
			{
				throw new ArgumentException("object is not a TBkndCons");
			}
		}

		//* ========================================================================================
		// Access methods

		public int TaskId {
			get { return succ_uid; }
		}
		// lag in Hrs
		public int Lag {
			get { return lagHrs; }
		}

		public Int16 LinkType {
			get { return inds; }
		}

		public Int16 ConstraintType {
			get { return inds2; }
		}

		public int Flags {
			get { return flags; }
		}

		#region variables

		private int      pred_uid;
		private int      succ_uid;

		private int      lagHrs;
		private Int16    inds;
		private Int16    inds2;
		private int      flags;

		#endregion
	}

	//======================================================================
	public class ResourceRecord : INode, IComparable
	{
		internal ResourceRecord () {}

		/// <summary>
		/// Reads 188 bytes, which is the minimum AcceptsBlock requires. The Int16 pairs at bytes 20
		/// and 24 are time first and then day number, as in TaskRecord.
		/// </summary>
		public void ReadFixedData(System.IO.Stream metaData)
		{
			System.IO.BinaryReader reader;
			reader = new System.IO.BinaryReader(metaData);

			siblingIndex    = reader.ReadInt32();
			resource_uid    = reader.ReadInt32();

			typeCode     = reader.ReadInt16();
			groupCode    = reader.ReadInt16();
			maxUnits     = reader.ReadInt16();
			unknown_1    = reader.ReadBytes(6);

			createDate    = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());
			lastSavedDate = DateConverter.ToDateTime(reader.ReadInt16(), reader.ReadInt16());

			standardRate        = reader.ReadDouble();
			unknown_2           = reader.ReadDouble();
			overtimeRate        = reader.ReadDouble();
			costPerUse          = reader.ReadDouble();
			workValue           = reader.ReadDouble();
			accrual             = reader.ReadDouble();
			amount2             = reader.ReadDouble();
			amount3             = reader.ReadDouble();
			amount4             = reader.ReadDouble();
			amount5             = reader.ReadDouble();
			unknown_3           = reader.ReadBytes(16);
			amount6             = reader.ReadDouble();
			amount7             = reader.ReadDouble();
			baseline            = reader.ReadDouble();
			amount8             = reader.ReadDouble();
			amount9             = reader.ReadDouble();
			amount10            = reader.ReadDouble();
			amount11            = reader.ReadDouble();
			amount12            = reader.ReadDouble();
		}

		public void ReadFixedMeta(System.IO.Stream metaData)
		{}
		/// <summary>
		/// VarKey is the type byte of a variable-data entry, not the record key. Type 1 sets Name
		/// and type 2 sets Initials, each decoded as UTF-16 up to the first zero character; other
		/// types are ignored.
		/// </summary>
		public void SetBytes(int VarKey, byte[] val)
		{
			switch (VarKey)
			{
				case 1:
				{
					name = StringDecoder.DecodeUnicode (val);
					break;
				}
				case 2:
				{
					code = StringDecoder.DecodeUnicode (val);
					break;
				}
			}
		}
		public bool AcceptsBlock(int size)
		{
			return size >= 188;
		}
		

		public int MetaSize
		{
			get { return (37); }  // No of bytes.
		}

		public bool HasVarData
		{
			get	{ return true; }
		}

		/// <summary>
		/// siblingIndex is both the lookup key and the key that variable-data entries are matched
		/// on.
		/// </summary>
		public int Key
		{
			get { return siblingIndex; }
		}

		public bool IsGrouped
		{
			get { return false; }

		}

		public int GroupKey
		{
			get { return -1;}
		}

		int INode.MetaSize
		{
			get { return MetaSize; }
		}

		bool INode.HasVarData
		{
			get { return HasVarData; }
		}

		bool INode.IsGrouped
		{
			get { return IsGrouped; }
		}
		  
		/// <summary>
		/// Orders by ResourceId, not by Key; comparing with any other type throws
		/// ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is ResourceRecord)
			{
				return ResourceId.CompareTo (((ResourceRecord)obj).ResourceId);
			}
			else
			{
				throw new ArgumentException("object is not a TBkndRsc");
			}
		}

		public String Name
		{
			get { return name; }
			set { name = value; }
		}
		
		public String Initials
		{
			get   { return code; }
			set { code = value; }
		}

		public int ResourceId
		{
			get { return resource_uid; }
		}

		public Int16 TypeCode
		{
			get { return typeCode;}
		}

		public Int16 GroupCode
		{
			get{ return groupCode; }
		}

		public Int16 MaxUnits
		{
			get{ return maxUnits; }
		}

		public System.DateTime CreatedDate
		{
			get{ return createDate; }
		}

		public System.DateTime ModifiedDate
		{
			get{ return lastSavedDate; }
		}

		public double StandardRate
		{
			get { return standardRate; }
		}

		public double OvertimeRate
		{
			get { return overtimeRate;}
		}

		public double CostPerUse
		{
			get { return costPerUse; }
		}

		public double WorkValue
		{
			get { return workValue; }
		}

		public double Accrual
		{
			get{ return accrual; }
		}

		public double Amount2
		{
			get { return amount2; }
		}

		public double Amount3
		{
			get { return amount3; }
		}

		public double Amount4
		{
			get{ return amount4; }
		}

		public double Amount5
		{
			get { return amount5;}
		}

		public double Amount6
		{
			get { return amount6;}
		}

		public double Amount7
		{
			get { return amount7;}
		}

		public double Baseline
		{
			get { return baseline;}
		}

		public double Amount8
		{
			get { return amount8;}
		}

		public double Amount9
		{
			get { return amount9;}
		}

		public double Amount10
		{
			get { return amount10;}
		}

		public double Amount11
		{
			get { return amount11;}
		}

		public double Amount12
		{
			get { return amount12;}
		}

		#region block variables

		int    siblingIndex;
		int    resource_uid;

		Int16  typeCode;
		Int16  groupCode;
		Int16  maxUnits;
		byte[] unknown_1;

		System.DateTime createDate;
		System.DateTime lastSavedDate;

		double  standardRate;
		double  unknown_2;
		double  overtimeRate;
		double  costPerUse;
		double  workValue;
		double  accrual;
		double  amount2;
		double  amount3;
		double  amount4;
		double  amount5;
		byte[]  unknown_3;
		double  amount6;
		double  amount7;
		double  baseline;
		double  amount8;
		double  amount9;
		double  amount10;
		double  amount11;
		double  amount12;

		/// <summary>
		/// Both start empty, so a resource with no variable-data entry reports empty strings rather
		/// than null.
		/// </summary>
		String name = "";
		String code = "";

		#endregion
	}

	/// <summary>
	/// As with CalendarRecord, MetaSize 0 makes Load return before reading, so collections of this
	/// type stay empty.
	/// </summary>
	public class OutlineCodeRecord : INode, IComparable
	{
		internal OutlineCodeRecord () {}

		public void ReadFixedData(System.IO.Stream metaData)
		{}

		public void ReadFixedMeta(System.IO.Stream metaData)
		{}
		public void SetBytes(int VarKey, byte[] val)
		{}
		public bool AcceptsBlock(int size)
		{
			return false;
		}
		public int MetaSize
		{
			get { return 0; }  // No of bytes.
		}
		public bool HasVarData
		{
			get	{ return true; }
		}
		public int Key
		{
			get { return -1; }
		}
		public bool IsGrouped
		{
			get { return false; }

		}
		public int GroupKey
		{
			get { return -1; }
		}

		int INode.MetaSize
		{
			get { return MetaSize; }
		}

		bool INode.HasVarData
		{
			get { return HasVarData; }
		}

		bool INode.IsGrouped
		{
			get { return IsGrouped; }
		}

		public int CompareTo(object obj)
		{
			return 0;
		}
	}

	//======================================================================
}
