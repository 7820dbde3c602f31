using System;
using System.Windows.Forms;

namespace MPPDataLayer
{
    public interface INode : IComparable
    {
        void SaveTo(System.IO.Stream stream);
        void LoadFrom(System.IO.Stream stream);

        /// <summary>
        /// The number selects which field the buffer fills.
        /// </summary>
        void SetBytes(int number, byte[] buffer);

        #region Relationship
        bool HasFlag(int flag);
        #endregion

        #region Extrait datas
        int Depth { get; }

        bool IsVisible { get; }

        /// <summary>
        /// Position among the node's siblings.
        /// </summary>
        int SiblingIndex { get;}

        bool IsExpanded { get;}

        int UniqueId { get; }
        #endregion
    }
}
