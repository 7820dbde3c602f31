using System;
using System.Collections;

namespace TreeModel
{
    /// <summary>
    /// The task outline: a root node and a table of every node keyed by the text of its task's
    /// ID.
    /// </summary>
    [Serializable]
    public class TaskTree
    {
        private TreeNode root;
        private Hashtable nodes = new Hashtable();

        public TaskTree()
        {
            root = new TreeNode();
            root.Tree = this;
        }

        public TreeNode Root
        {
            get { return root; }
        }

        public Hashtable Nodes
        {
            get { return nodes; }
        }
    }
}
