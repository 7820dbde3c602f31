using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Storage
{
	#region Enumerations

	/// <summary>
	/// There is no [Flags] attribute and no zero member, so default(ComElementState) has no name.
	/// ReadWrite, 3, is numerically Read | Write, while Create, 4, is a separate bit.
	/// </summary>
	public enum ComElementState : int
	{
		Read		= 1,
		Write		= 2,
		ReadWrite	= 3,
		Create		= 4
	}

	/// <summary>
	/// Sets access conditions.
	/// </summary>
	public enum StorageOpenFlags : long
	{
		/// <summary>
		/// Declared as long, but the interface methods take grfMode as int, so every value needs an
		/// explicit cast. All values fit in int.
		/// </summary>
		DefaultAccess = 0x0,
		ReadOnly = 0x0,
		WriteOnly = 0x1,
		/// <summary>
		/// The share modes are values of one field, not bits: ShareExclusive | ShareDenyWrite
		/// gives 0x30, which denies reading instead.
		/// </summary>
		ShareDenyWrite = 0x20,
		/// <summary>
		/// Transacted is a bit of its own; a mode without it is direct.
		/// </summary>
		Transacted = 0x10000,
		ShareDenyNone = 0x40,
		ShareExclusive = 0x10,
		PriorityAccess = 0x40000,
		DirectAccess = 0x0,
		NoScratchSpace = 0x100000,
		/// <summary>
		/// DefaultAccess, ReadOnly, DirectAccess, ReadDefault, AccessDefault and FailIfThere all
		/// equal 0. Enum.ToString and parsing cannot tell them apart, and OR-ing any of them into
		/// a mode changes nothing.
		/// </summary>
		ReadDefault = 0x0,
		AccessDefault = 0x0,
		/// <summary>
		/// The enum has no [Flags] attribute, so a combined value such as WriteOnly | ShareExclusive
		/// (0x11) prints as a bare number rather than as member names.
		/// </summary>
		ConvertToFormat = 0x20000,
		FailIfThere = 0x0,
		SaveOnClose = 0x200000,
		DeleteOnRelease = 0x4000000,
		NoSnapshot = 0x200000,
		DirectOnly = 0x400000	// direct mode, single writer and several readers
	}

	#endregion


	/// <summary>
	/// Represents a structured storage object, which holds streams and nested storages.
	/// </summary>
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0000000b-0000-0000-C000-000000000046")]
	public interface IComStorage
	{
		/// <summary>
		/// Creates and opens a new stream object with the specified name contained in
		/// this storage object.
		/// </summary>
		/// <remarks>
		/// If this method fails, no new element is created. If the element already exists,
		/// its contents are destroyed.
		/// </remarks>
		/// <param name="wcsName">
		/// A pointer to the null-terminated name of the new stream object.
		/// The name cannot be greater than 32 characters including the ending NULL.
		/// </param>
		/// <param name="grfMode">
		/// A <b>DWORD</b> (<see cref="StorageOpenFlags"/>) that indicates the access mode
		/// for the object.
		/// </param>
		/// <param name="reserved1">Reserved; must be zero.</param>
		/// <param name="reserved2">Reserved; must be zero.</param>
		/// <param name="stream">A pointer to a pointer for the new stream object.</param>
		/// <returns>If the method succeeds, it returns <b>S_OK</b>. Otherwise,
		/// it returns one of the standard return values.</returns>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint CreateStream(
			[In, MarshalAs(UnmanagedType.LPWStr)] string				wcsName,
			[In]						   int							grfMode,
			[In]						   int							reserved1,
			[In]						   int							reserved2,
			[Out]						   out UCOMIStream				stream);

		/// <summary>
		/// Opens an existing stream object within the storage object.
		/// </summary>
		/// <param name="wcsName">The name of the new stream object.</param>
		/// <param name="reserved1">Reserved; must be <b>NULL</b>.</param>
		/// <param name="grfMode">Storage mode from STGM enumeration.</param>
		/// <param name="reserved2">Reserved; must be zero.</param>
		/// <param name="stream">A pointer to the pointer of the opened stream.</param>
		/// <returns>Error code or zero.</returns>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint OpenStream(
			[In, MarshalAs(UnmanagedType.LPWStr)]	 string			wcsName,
			[In]									 IntPtr			reserved1,
			[In]									 int			grfMode,
			[In]									 int			reserved2,
			[Out]									 out UCOMIStream stream);
			
		/// <summary>
		/// Creates and opens a new storage object nested within this (the parent) storage
		/// object.
		/// </summary>
		/// <remarks>
		/// If this method fails, no new element is created. If the element already exists,
		/// its contents are destroyed.
		/// </remarks>
		/// <param name="wcsName">A pointer to the null-terminated name of the new storage
		/// object.</param>
		/// <param name="grfMode">A <b>DWORD</b> that indicates the access mode
		/// for the object.</param>
		/// <param name="reserved1">Reserved; must be zero.</param>
		/// <param name="reserved2">Reserved; must be zero.</param>
		/// <param name="storage">A pointer to a pointer for the new storage object.</param>
		/// <returns>Error code or zero.</returns>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint CreateStorage(
			[In, MarshalAs(UnmanagedType.LPWStr)]	string			wcsName,
			[In]									int				grfMode,
			[In]									int				reserved1,
			[In]									int				reserved2,
			[Out]									out IComStorage	storage);

		/// <summary>
		/// Opens an existing storage object within this storage object in the specified
		/// access mode.
		/// </summary>
		/// <param name="wcsName">The name of the storage object being opened.</param>
		/// <param name="reserved1">Reserved; must be <b>NULL</b>.</param>
		/// <param name="grfMode">The access mode for the object.</param>
		/// <param name="reserved2">Reserved; must be <b>NULL</b>.</param>
		/// <param name="reserved3">Reserved; must be zero.</param>
		/// <param name="storage">Points to the location to return the pointer to the opened object</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
		void OpenStorage(
			[In, MarshalAs(UnmanagedType.LPWStr)]	string			wcsName,
			[In]									IntPtr			reserved1,
			[In]									int				grfMode,
			[In]									IntPtr			reserved2,
			[In]									int				reserved3,
			[Out]								out IComStorage	storage
			);

		/// <summary>
		/// Copies the entire contents of an open storage object into another storage
		/// object.
		/// </summary>
		/// <param name="ciidExclude">The number of elements in the rgiidExclude array.</param>
		/// <param name="rgiidExclude">An array of interface identifiers to exclude from copying.</param>
		/// <param name="snbExclude">Pointer to an array of names of open elements that are
		/// not to be copied; if <b>NULL</b>, all open elements are copied.</param>
		/// <param name="storage">The open storage object that is the destination of the
		/// copy operation.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint CopyTo(
			[In]									int				ciidExclude,
			[In, MarshalAs(UnmanagedType.LPArray)]	Guid[]			rgiidExclude,
			[In]									IntPtr			snbExclude,
			[In]									IComStorage		storage);

		/// <summary>
		/// Moves or copies an open storage object to another storage object, enables
		/// renaming of the element during the move.
		/// </summary>
		/// <param name="wcsName">Points to the null-terminated name of the element to move.</param>
		/// <param name="pstgDest">Points to the destination object.</param>
		/// <param name="wcsNewName">Points to the new name to be given to the element.</param>
		/// <param name="grfFlags">Flags for controlling the method.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint MoveElementTo(
			[In, MarshalAs(UnmanagedType.LPWStr)]	string			wcsName,
			[In]									IComStorage		pstgDest,
			[In, MarshalAs(UnmanagedType.LPWStr)]	string			wcsNewName,
			[In]									int				grfFlags);

		/// <summary>
		/// Ensures that any changes made to a storage object open in transacted mode
		/// are reflected in the parent storage.
		/// </summary>
		/// <param name="grfCommitFlags">Specifies how changes are committed - see
		/// <b>STGC</b> enumeration</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint Commit(
			[In]									int				grfCommitFlags);

		// Each member binds to a vtable slot in declaration order, after IUnknown's three, which
		// InterfaceIsIUnknown supplies. Adding, removing or moving any member here shifts the slot
		// of every member after it.

		/// <summary>
		/// Erases any changes made to a storage object since the last time it was committed.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint Revert();

		/// <summary>
		/// Creates and returns a pointer to an enumerator object 
		/// </summary>
		/// <param name="reserved1">Reserved; must be zero.</param>
		/// <param name="reserved2">Reserved; must be zero.</param>
		/// <param name="reserved3">Reserved; must be zero.</param>
		/// <param name="ppenum">A pointer to the location to receive a pointer to the new enumerator object.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint EnumElements(
			[In]									int				reserved1,
			[In]									IntPtr			reserved2,
			[In]									int				reserved3,
			[Out]									out IComStatEnumerator ppenum);

		/// <summary>
		/// Deletes the specified storage or stream from this storage object.
		/// </summary>
		/// <param name="wcsName">A pointer to the name of the element to be deleted.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint DestroyElement(
			[In, MarshalAs(UnmanagedType.LPWStr)]	string			wcsName);

		/// <summary>
		/// Renames the specified storage or stream within this storage object.
		/// </summary>
		/// <param name="wcsOldName">A pointer to the null-terminated name of the element to be renamed.</param>
		/// <param name="wcsNewName">A pointer to the null-terminated new name of the element.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint RenameElement(
			[In, MarshalAs(UnmanagedType.LPWStr)]	string			wcsOldName,
			[In, MarshalAs(UnmanagedType.LPWStr)]	string			wcsNewName);

		/// <summary>
		/// Sets the time for the specified storage or stream.
		/// </summary>
		/// <param name="wcsName">The element to receive new time stamps. This element
		/// can be a storage object or a stream object.</param>
		/// <param name="pctime">The creation time stamp.</param>
		/// <param name="patime">The last access time stamp.</param>
		/// <param name="pmtime">The last modification time stamp.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint SetElementTimes(
			[In, MarshalAs(UnmanagedType.LPWStr)]	string			wcsName,
			[In]									ref FILETIME	pctime,
			[In]									ref FILETIME	patime,
			[In]									ref FILETIME	pmtime);

		/// <summary>
		/// Assigns the specified class identifier (CLSID) to the storage object.
		/// </summary>
		/// <param name="clsid">The CLSID to be assigned to the specified object.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint SetClass(
			ref Guid		clsid);

		/// <summary>
		/// Stores 32 bits of state information into the storage object.
		/// </summary>
		/// <param name="grfStateBits">The new values for the state bits.</param>
		/// <param name="grfMask">The extent of the update to the state bits.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint SetStateBits(
			[In]									int				grfStateBits,
			[In]									int				grfMask);

		/// <summary>
		/// Retrieves The STATSTG structure for this open storage object.
		/// </summary>
		/// <param name="pstatstg">A STATSTG structure where this method
		/// places information about the open storage object.</param>
		/// <param name="grfStatFlag">Members in the STATSTG structure that this method
		/// does not return.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint Stat(
			[Out]									out STATSTG pstatstg,
			[In]									int			grfStatFlag);
	}


	/// <summary>
	/// Enumerates the STATSTG structures for storage and stream objects in open storages.
	/// </summary>
	[InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("0000000D-0000-0000-C000-000000000046")]
	public interface IComStatEnumerator
	{
		/// <summary>
		/// Retrieves the next <i>celt</i> elements of the enumeration sequence.
		/// </summary>
		/// <param name="celt">The number of elements to return.</param>
		/// <param name="rgelt">The element in which to return information.</param>
		/// <param name="pceltFetched">The number of elements actually returned.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint Next(
			[In]									int					celt,
			[Out]									out STATSTG			rgelt,
			[Out]									out int				pceltFetched);

		/// <summary>
		/// Skips the specified number of elements in the enumeration sequence.
		/// </summary>
		/// <param name="celt">The number of elements to be skipped.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint Skip(
			[In]								int				celt);

		/// <summary>
		/// Resets the enumeration sequence to the beginning.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint Reset();

		/// <summary>
		/// Creates another enumerator that contains the same enumeration state as the current one.
		/// </summary>
		/// <param name="ppenum">Points to the new enumerator.</param>
		[MethodImplAttribute(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), PreserveSig]
		uint Clone(
			[Out]					out IComStatEnumerator ppenum);
	}
	}               
