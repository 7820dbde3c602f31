using System;
using System.IO;
using MPPDataLayer;

namespace Storage
{
	/// <summary>
	/// One storage of a schedule file (an OLE compound file), read through OpenMcdf. The storage
	/// opened from the file owns it and closes it on Dispose; storages opened below it share it.
	/// </summary>
	public class ProjectStorage : IDisposable
	{
		private OpenMcdf.RootStorage root;
		private OpenMcdf.Storage storage;
		private string name;

		private ProjectStorage(OpenMcdf.Storage storage, string name, OpenMcdf.RootStorage root)
		{
			this.storage = storage;
			this.name = name;
			this.root = root;
		}

		/// <summary>
		/// Opens a compound file for reading; a missing file or one that is not a compound file
		/// throws MppDataException.
		/// </summary>
		public static ProjectStorage Open(string fileName)
		{
			if (!File.Exists(fileName))
			{
				throw new MppDataException(string.Format("File not found: {0}", fileName));
			}
			try
			{
				OpenMcdf.RootStorage file = OpenMcdf.RootStorage.OpenRead(fileName);
				return new ProjectStorage(file, Path.GetFileName(fileName), file);
			}
			catch (Exception e) when (e is IOException || e is OpenMcdf.FileFormatException)
			{
				throw new MppDataException(string.Format("{0} is not a schedule file", Path.GetFileName(fileName)), e);
			}
		}

		public ProjectStorage OpenStorage(string storageName)
		{
			try
			{
				return new ProjectStorage(storage.OpenStorage(storageName), storageName, null);
			}
			catch (IOException e)
			{
				throw new MppDataException(string.Format("Storage \"{0}\" not found in {1}", storageName, name), e);
			}
		}

		/// <summary>
		/// Gives a seekable stream; the caller closes it.
		/// </summary>
		public Stream OpenStream(string streamName)
		{
			try
			{
				return storage.OpenStream(streamName);
			}
			catch (IOException e)
			{
				throw new MppDataException(string.Format("Stream \"{0}\" not found in {1}", streamName, name), e);
			}
		}

		public string Name
		{
			get { return name; }
		}

		public void Dispose()
		{
			if (root != null)
			{
				root.Dispose();
				root = null;
			}
		}
	}
}
