using System;
using System.Collections;

namespace TreeModel
{
    /// <summary>
    /// TreeModel implementation hierarchi 
    /// </summary>
    [Serializable]
    public class NodeCollection : ICollection
    {
        private TreeNode owner;
        private ArrayList children;
        internal static readonly char PathSeparator = ':';
        internal static readonly string ElementName = "element";

        #region .ctor

        public NodeCollection()
        {
        }

        public NodeCollection(TreeNode parent)
        {
            owner = parent;
        }

        #endregion

        #region Indexer

        ///<summary>
        /// Gets the child at the specified position.
        ///</summary>
        ///<param name="index">Index ID.</param>
        public TreeNode this[int index]
        {
            get
            {
                if(children != null)
                    return (TreeNode)children[index];
                else return null;
            }
        }

        #endregion

        #region Count

        #region System.Collections.ICollection Members
        /// <summary>
        /// Number of children.
        /// </summary>
        public int Count
        {
            get
            {
                if(children != null)
                    return children.Count;
                else return 0;
            }
        }

        #endregion
        #endregion

        #region IndexOf

        ///<summary>
        /// Return the index.
        ///</summary>
        ///<param name="item">Item to locate.</param>
        public int IndexOf(TreeNode item)
        {
            if(item != null && children != null)
                return children.IndexOf(item, 0, Count);
            else
                return -1;
        }
        #endregion

        #region Add

        /// <summary>
        /// Add one child.
        /// </summary>
        public void AddNode(TreeNode c)
        {
            // The parent-less constructor leaves owner null, so this collection must be built with
            // a parent before nodes are added here.
            c.Parent = owner;
            c.Level = owner.Level + 1;

            if(children == null)
                children = new ArrayList();

            // ArrayList.Add returns the new position, which becomes part of the path; the first
            // child of a parent with path P gets "P:element0".
            int result = children.Add(c);
            if(result == -1)
                throw new Exception("Can't add node " + c);

            // Paths depend on insertion position, so they stay unique only while children are
            // appended and never removed or reordered.
            c.Path = string.Concat(c.Parent.Path, PathSeparator, ElementName, result);

            // UpdateNode copies the parent's tree onto the node, which the lookup below needs;
            // moving this line after the lookup would read a missing tree.
            UpdateNode(c);

            System.Collections.Hashtable lookUp = c.Tree.Nodes;

            // Record must be a BinaryRecord; any other payload throws here after the node is already
            // in the list.
            int taskId = ((MPPDataLayer.BinaryRecord)c.Record).Id;
            // A second node with the same ID replaces the earlier lookup entry.
            lookUp[taskId.ToString()] = c;
        }

        #endregion

        #region Insert

        public int Append(TreeNode item)
        {
            return Insert(-1, item);
        }

        public int Insert(int index, TreeNode item)
        {
            // Creating the list here lets inserting into an empty collection work.
            if(children == null) children = new ArrayList(); // Fix for crash when no tasks.

            int result = index;
            // An index of -1 means append; the returned value is then the real position rather
            // than -1.
            if(index == -1)
                result = children.Add(item);
            else
            {
                children.Insert(index, item);
            }

            // Unlike AddNode, this path sets no Path and adds no lookup entry.
            item.Parent = owner;
            UpdateNode(item);
            return result;
        }

        private void UpdateNode(TreeNode item)
        {
            // A parent without a tree leaves the child's existing tree untouched.
            if (item.Parent.Tree != null)
            {
                item.Tree = item.Parent.Tree;
            }

            item.Level = item.Parent.Level + 1;
            // Levels are recomputed down the whole subtree, so moving a branch keeps depths
            // consistent.
            foreach(TreeNode c in item.Children)
                UpdateNode(c);
        }

        #endregion

        #region Misc

        #region System.Collections.ICollection Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            // Enumerating an empty collection creates the list rather than failing on null.
            if(children == null) children = new ArrayList();
            return children.GetEnumerator(0, Count);
        }

        public void CopyTo(Array array, int index)
        {
            // The target array must have room from index onward for every child.
            System.Collections.IEnumerator e = GetEnumerator();
            while (e.MoveNext())
                array.SetValue(e.Current, index++);
        }

        public object SyncRoot
        {
            get
            {
                return this;
            }
        }
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        #endregion

        #endregion
    }
}
