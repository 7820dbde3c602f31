using System;
using MPPDataLayer;

namespace ProtoTypeGant1
{
   /// <summary>
   /// A link between two tasks
   /// </summary>
   public class TaskLink : ITaskRelation
   {
      private ConstraintRecord constraint;

      /// <summary>
      /// Wraps one constraint record, and every property reads through to it, so changes to the
      /// record show up here.
      /// </summary>
      public TaskLink( ConstraintRecord c ) 
      {
         constraint = c;
      }

      public int Task1UniqueID 
      {
         get { return constraint.TaskId; }
      }

      public int Task2UniqueID 
      {
         // The second task id is read from the record's Lag field, which AddRow also uses as the
         // key into linkTargets.
         get { return constraint.Lag; }
      }

      /// <summary>
      /// Type of dependency
      /// </summary>
      public ItemType Type 
      {
         get { return (ItemType)constraint.LinkType; }
      }
   }
}
