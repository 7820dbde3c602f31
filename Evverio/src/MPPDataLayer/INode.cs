/*
 * Declares a comparable node contract that reads fixed data and metadata from streams, accepts
 * numbered byte blocks, and exposes its key, group key, grouping flag, metadata size and whether
 * variable data exists.
 */
using System;
using System.Windows.Forms;

namespace MPPDataLayer
{
    public interface INode : IComparable
    {
        void ReadFixedData(System.IO.Stream stream);
        void ReadFixedMeta(System.IO.Stream stream);

        void SetBytes(int number, byte[] buffer);

        #region Relationship
        bool AcceptsBlock(int size);
        #endregion

        #region Record data
        int MetaSize { get; }

        bool HasVarData { get; }

        int Key { get;}

        bool IsGrouped { get;}

        int GroupKey { get; }
        #endregion
    }
}
