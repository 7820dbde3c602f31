/*
 * Stores the screen rectangle of each Gantt task and lets callers look one up by the task's
 * UniqueID or enumerate them in insertion order.
 */
using System.Collections;
namespace ProtoTypeGant1
{ 	
	public class ItemPlacement
	{
		private IGanttTask item;
		private System.Drawing.Rectangle rect;
		public ItemPlacement(IGanttTask t, System.Drawing.Rectangle r)
		{
			item = t;
			rect = r;
		}
		public IGanttTask Task
		{
			get
			{
				return item;
			}
		}
		public System.Drawing.Rectangle Bounds
		{
			get
			{
				return rect;
			}
			set
			{
				rect = value;
			}
		}
	}
	public class ItemCollection : System.Collections.IEnumerable
	{
		private System.Collections.ArrayList m_list = new System.Collections.ArrayList();
		private System.Collections.Hashtable m_map = new System.Collections.Hashtable();
		public ItemCollection(){}
		public void Add(ItemPlacement itemToAdd)
		{
			// Adding a second item with the same UniqueID replaces the map entry but keeps both in
			// the list, so enumeration can yield more items than Count.
			m_map[itemToAdd.Task.UniqueID.ToString()] = itemToAdd;	
			m_list.Add(itemToAdd);
		}
		
		public int Count
		{
			get
			{
				return m_map.Count;
			}
		}

		public void Clear()
		{
			m_map.Clear();
			m_list.Clear();
		}
		
		public ItemPlacement FindByKey(int idItem)
		{
			// Returns null when no item has that ID.
			return (ItemPlacement)m_map[idItem.ToString()];
		}
		
		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_list.GetEnumerator();
		}
	}
}
