using System;

namespace TreeModel
{
    /// <summary>
    /// One node of the task outline: its record, its children and where it sits in the tree.
    /// </summary>
    [Serializable]
    public class TreeNode
    {
        private TreeNode parent;
        private NodeCollection children;
        private int level;
        private string path = "";
        private bool expanded;
        private object record;
        private TaskTree tree;

        public TreeNode()
        {
            children = new NodeCollection(this);
        }

        public TreeNode Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public NodeCollection Children
        {
            get { return children; }
        }

        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public bool Expanded
        {
            get { return expanded; }
            set { expanded = value; }
        }

        /// <summary>
        /// A node with children heads a group of rows.
        /// </summary>
        public bool IsHeader
        {
            get { return children.Count > 0; }
        }

        public object Record
        {
            get { return record; }
            set { record = value; }
        }

        public TaskTree Tree
        {
            get { return tree; }
            set { tree = value; }
        }
    }
}
