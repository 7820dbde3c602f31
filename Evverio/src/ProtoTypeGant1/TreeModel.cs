/*
 * Turns schedule-file records into the rows of a Gantt grid and chart, and hosts the control that
 * shows them. GanttDataSource.Load opens the storage and reads the task, resource, assignment and
 * constraint record sets. It feeds each task through AddRow, which widens the project date range,
 * files a node in the outline tree by outline level and appends a GanttRow with icon codes and
 * resource names to allRows. Rebuild or RebuildFlatList then derive the visible lists from
 * allRows, either from the tree's expanded state or from a name filter. GanttRow formats one
 * record's durations, costs and work as text. GanttView binds one data source to its grid and
 * chart, keeps their scrolling in step, swaps chart renderers and prints page by page, carrying
 * PageNumber between PrintPage calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using MPPDataLayer;
using Storage;
using TreeModel;
using TreeNode = TreeModel.TreeNode;

namespace ProtoTypeGant1
{

/// <summary>
/// Logic for GanttViewTask Used to create Visual Lists of tasks
/// </summary>
public class GanttDataSource : GanttGridBase
{
   /// <summary>
   /// Outline tree of the loaded tasks; FindParent, FindNode and BuildVisibleList all look nodes up
   /// by the record Id turned into a string.
   /// </summary>
   private TaskTree tree = new TaskTree();
   /// <summary>
   /// Set to the task collection in Load; AddRow indexes it with each constraint's Lag to decide
   /// whether to add icon '3'.
   /// </summary>
   private RecordCollection linkTargets;
   /// <summary>
   /// These three stay null until Load sets them, and AddRow checks assignments and links for null
   /// before reading them.
   /// </summary>
   private RecordCollection resources;
   private RecordCollection assignments;
   private RecordCollection links;

   /// <summary>
   /// Both start at construction time, and AddRow only moves the start earlier and the finish
   /// later, so the range always includes that moment; Reset leaves both fields as they are.
   /// </summary>
   DateTime projectStart = DateTime.Now ;
   DateTime projectFinish = DateTime.Now ;

   /// <summary>
   /// Filled in step: entry n of visibleList wraps the GanttRow at entry n of visibleRows.
   /// </summary>
   ItemCollection    visibleList = new ItemCollection();
   ArrayList  visibleRows = new ArrayList();
   ITaskRelation[]  relations = null ;
   /// <summary>
   /// Every task row in file order; the visible lists are always derived from this list, never
   /// added to directly.
   /// </summary>
   ArrayList  allRows = new ArrayList();
   /// <summary>
   /// AddRow counts only some of the new nodes, and Rebuild and RebuildFlatList overwrite the value
   /// with the visible count.
   /// </summary>
   int rowCount = 0;

   public void Reset() 
   {
      Reset( true );
   }
   /// <summary>
   /// The init flag only decides whether listeners are told; Load's call passes true, so views are
   /// cleared before reading starts.
   /// </summary>
   private void Reset(bool init) 
   {
      tree              = new TaskTree();
      visibleList.Clear();
      visibleRows.Clear();
      allRows.Clear();
      relations = null;
      rowCount = 0;
      linkTargets = null ;
      resources = null ;
      assignments = null ;
      links = null ;
      if ( init )
         RaiseRowChanged();
   }

   /// <summary>
   /// Expands or collapses a single row at a time, rebuilds the visible list 
   /// </summary>
   public void ToggleExpanded( int i ) 
   {
      // The root argument only supplies the tree whose node table is searched by id.
      TreeNode edit = this.FindNode( tree.Root , i  );
      if ( edit == null ) return ; // shouldnt happen 
      if ( edit.Expanded )
         edit.Expanded = false;
      else 
         edit.Expanded = true ;
      // The list is rebuilt before the notification so listeners read the new rows.
      Rebuild();
      RaiseRowChanged();
   }

   /// <summary>
   /// Scans allRows from the end for the most recent row at the requested outline level. Example:
   /// rows at levels 1, 2, 2 and a new row at level 3 look for level 2 and get the third row. When
   /// no row matches, edit is left as passed in.
   /// </summary>
   private void FindParent(ref TreeNode edit , TreeNode root , int outline)
   {
      for ( int x = this.allRows.Count - 1 ; x >= 0 ; x -- )
      {
         GanttRow t = (GanttRow)this.allRows[x];
         if ( t.Outline != outline )  continue;
         edit = (TreeNode)Tree.Nodes[t.ID.ToString()];
         return ;
      }
   }

   private TreeNode FindNode( TreeNode root , int id )
   {
      return (TreeNode)root.Tree.Nodes[id.ToString()];
   }

   /// <summary>
   /// Builds our visual list that the gant will render.
   /// </summary>
   public void AddRow( BinaryRecord t ) 
   {
      // figure out start of this project

      if( t.Start < projectStart )
      {
         projectStart = t.Start;
      }
      if( t.Finish > projectFinish )
      {
         projectFinish = t.Finish;
         if( projectFinish.DayOfWeek == DayOfWeek.Monday )
         {
            projectFinish = projectFinish.AddDays(7);
         }
         else
         {
            while( projectFinish.DayOfWeek != DayOfWeek.Monday )
            {
               projectFinish = projectFinish.AddDays(1);
            }
         }
      }

      // build the Nodes , for outliner . 
      TreeNode parent = null;

      // The parent is the latest row one outline level higher; when no earlier row has that level,
      // parent stays null and the task goes under the root.
      FindParent( ref parent , tree.Root , t.OutlineLevel - 1 );

      if ( parent == null )
      {
         TreeNode node = new TreeNode();
         node.Record   = t ;
         node.Expanded = true ;
         tree.Root.Children.AddNode( node );
         rowCount ++ ;
      }
      else 
      {
         // The new node is attached under the last child of the found node's parent, not under the
         // found node itself.
         NodeCollection siblings = parent.Parent.Children ;
         if ( siblings.Count > 0 )
         {
            TreeNode last = siblings[siblings.Count - 1];
            TreeNode node = new TreeNode();
            node.Record   = t ;
            node.Expanded = true ;
            last.Children.AddNode( node );
            rowCount ++ ;
         }
         else
         {
            TreeNode node = new TreeNode();
            node.Record   = t ;
            node.Expanded = true ;
            // This branch does not increment rowCount.
            parent.Children.AddNode( node );
         }
      }

      StringBuilder resourceNames = new StringBuilder();
      if ( assignments != null )
      {
         bool separator = false;
         // Assignments are keyed by the task's Key, and each assignment's Level selects
         // the resource. Missing resources are skipped, and names are joined with bare commas.
         ArrayList assigned = assignments.GetChildren( t.Key );
         if ( assigned != null )
         {
            foreach ( object item in assigned )
            {
               TaskRecord assignment = (TaskRecord)item;
               ResourceRecord resource = (ResourceRecord)resources[ assignment.Level ];
               if ( resource == null )
                  continue;
               if ( separator )
                  resourceNames.Append(',');
               resourceNames.Append( resource.Name );
               separator = true;
            }
         }
      }

      StringBuilder icons = new StringBuilder();
      // A finished task gets icon '2', and the link check below is skipped.
      if ( t.PercentComplete == 100 )
      {
         icons.Append('2');
      }
      else if ( links != null )
      {
         ArrayList taskLinks = links.GetChildren( t.Key );
         if ( taskLinks != null )
         {
            foreach ( ConstraintRecord link in taskLinks )
            {
               // At most one '3' is added: the loop stops at the first link whose Lag finds a
               // record among the tasks.
               if ( linkTargets[ link.Lag ] != null )
               {
                  icons.Append('3');
                  break;
               }
            }
         }
      }
      // Non-empty notes add icon '1'. Codes are comma separated, for example "2,1" or
      // "3,1".
      if ( t.Notes != "" )
      {
         if ( icons.Length > 0 )
            icons.Append(',');
         icons.Append('1');
      }

      // The row goes only into allRows; it becomes visible after Rebuild or RebuildFlatList.
      GanttRow first = new GanttRow( t , icons.ToString() , resourceNames.ToString() );
      this.allRows.Add( first );
   }

   /// <summary>
   /// Reads a schedule file: its tasks become the rows in sequence order, its constraints the
   /// links. A file that cannot be read throws MppDataException.
   /// </summary>
   public void Load( string fileName )
   {
      Reset();
      using ( ProjectStorage file = ProjectStorage.Open( fileName ) )
      {
         // All four record sets are read from this one sub-storage.
         ProjectStorage data = file.OpenStorage( "   19" );
         RecordCollection tasks = new RecordCollection( data.OpenStorage( "TBkndTask" ) );
         resources   = new RecordCollection( data.OpenStorage( "TBkndRsc" ) );
         assignments = new RecordCollection( data.OpenStorage( "TBkndAssn" ) );
         links       = new RecordCollection( data.OpenStorage( "TBkndCons" ) );
         linkTargets = tasks;
         // Resources, assignments and links are assigned before this loop so AddRow can fill
         // resource names and icons; moving them after it would leave both empty.
         foreach ( BinaryRecord t in tasks )
            AddRow( t );
         ArrayList relationList = new ArrayList();
         // Each constraint record becomes one TaskLink relation, in collection order.
         foreach ( ConstraintRecord c in links )
            relationList.Add( new TaskLink( c ) );
         relations = (ITaskRelation[])relationList.ToArray( typeof( ITaskRelation ) );
      }
      Rebuild();
      RaiseRowChanged();
   }

   /// <summary>
   /// Shows the rows whose task name contains the filter as a flat list in row order; an empty
   /// filter gives the tree back.
   /// </summary>
   public void RebuildFlatList( string filter )
   {
      // A null or empty filter gives the tree view back, with collapsed branches hidden again.
      if ( filter == null || filter.Length == 0 )
      {
         Rebuild();
      }
      else
      {
         visibleList.Clear();
         visibleRows.Clear();
         foreach ( GanttRow t in allRows )
         {
            // string.Contains compares ordinally and case-sensitively, and collapse state is
            // ignored, so matches inside collapsed branches are shown too.
            if ( !t.TaskName.Contains( filter ) )
               continue;
            visibleList.Add( new ItemPlacement( t , new Rectangle() ) );
            visibleRows.Add( t );
         }
         rowCount = visibleList.Count;
      }
      RaiseRowChanged();
   }

   public TaskTree Tree
   {
      get { return tree; }
   }

   /// <summary>
   /// Raises no notification itself; callers call RaiseRowChanged afterwards.
   /// </summary>
   public void Rebuild() 
   {
      visibleList.Clear();
      visibleRows.Clear();
      BuildVisibleList( tree.Root );
      rowCount = visibleList.Count;
   }

   private void BuildVisibleList( TreeNode nod ) 
   {
      // comp holds the level of the last collapsed node. Later rows are hidden while they are
      // deeper than that level; the first row at that level or above becomes visible again.
      int comp = -1 ;
      foreach (  GanttRow t in allRows )
      {
         // Each row in allRows needs a node under its record Id, since node is used without a
         // check.
         TreeNode node = (TreeNode)this.Tree.Nodes[t.Record.Id.ToString()];
         // The header flag is only ever set here, never cleared.
         if ( node.IsHeader )
            t.IsHeader = true ;
         // Example with levels 1 (collapsed), 2, 3, 1, 2: the first row is shown and comp becomes
         // 1; the 2 and 3 are skipped; the next 1 is shown and resets comp; the last 2 shows only
         // if that second 1 is expanded.
         if ( comp != -1 && node.Level > comp )
            continue;
         comp = -1 ;
         // Copies the node's expanded state into the row's details so the grid can draw it.
         t.IsExpanded = node.Expanded ;
         if ( t.IsExpanded == false )
            comp = node.Level;
         ItemPlacement   item = new ItemPlacement( t , new Rectangle ( ) );
         visibleList.Add( item );
         visibleRows.Add( t );
      }
   }

   public ArrayList VisibleRows
   {
      get { return visibleRows; }
   }
   public override ItemCollection VisibleList
   {
      get { return this.visibleList; }
   }
   public override ITaskRelation[] Links
   {
      get { return this.relations; }
   }

   public override int RowCount
   {
      // Reports one less than the stored count: with 10 visible rows it returns 9.
      get { return this.rowCount - 1 ; }
   }
   /// <summary>
   /// Start of Model
   /// </summary>
   public DateTime WeekStart
   {
      get 
      { 
         // Drops the time of day, then steps back to the Monday on or before the start. Example: a
         // Thursday start gives the Monday three days earlier; a Monday start is kept.
         DateTime start = new DateTime( projectStart.Year  , projectStart.Month , projectStart.Day  ) ;
         while ( start.DayOfWeek != DayOfWeek.Monday )
         {
            start = start.AddDays(-1);
         }
         return start ;
      }
   }
   /// <summary>
   /// End of Model
   /// </summary>
   public DateTime ProjectFinish
   {
      get { return projectFinish ; }
   }
}
 
// encapsulate common info in one real datastruce ideally used as two struct
public class GanttRow : IGanttTask 
{

   private BinaryRecord task ;
   /// <summary>
   /// Four strings: outline level, expanded flag text, header flag text and name; IsExpanded and
   /// IsHeader read and write indexes 1 and 2.
   /// </summary>
   private string[] details;
   private RowKind rowKind;
   private string icons = "";
   private string resources = "";

   public GanttRow( BinaryRecord t , string icons , string resourced)
   {
      task        = t ;
      this.icons  = icons ;
      resources   = resourced ;
      if( t.IsMilestone )
      {
         rowKind        = RowKind.MileStone;
      }
      else
      {
         rowKind        = RowKind.Task;
      }
      // Rows start expanded, and the header text starts false because rowKind is never Header at
      // construction.
      details = new string[]{ t.OutlineLevel.ToString() , (true).ToString() , (rowKind == RowKind.Header).ToString() , t.Name  };
   }
   public  bool IsHeader
   {
      get 
      { 
         return rowKind == RowKind.Header ; 

      }
      set { 
         if ( value ) 
         {
            // Header overrides milestone. Clearing the flag restores milestone or task according
            // to IsMilestone.
            rowKind = RowKind.Header ;
            Details[2]        = value.ToString() ;
         }
         else if ( task.IsMilestone )
         {
            rowKind = RowKind.MileStone ;
            Details[2]        = value.ToString() ;
         }
         else 
         {
            rowKind = RowKind.Task ;
            Details[2]        = value.ToString() ;
         }
      }
   }

   public bool IsExpanded
   {
      get 
      { 
         // Compares against the text of true, so only the exact string written by the setter
         // counts as expanded.
         return this.details[1] == (true).ToString() ;
      }
      set
      {  this.details[1]  = value.ToString() ; }
   }

   public BinaryRecord Record
   {
      get 
      {
         return this.task ;
      }
   }

   public int ID
   {
      get 
      {
         return  task.Id;
      }
   }

   public string Icons
   {
      get 
      {
         return icons ;
      }
   }

   public string[] Details
   {
      get 
      {
         return this.details ;
      }
   }
   /// <summary>
   /// Key is what assignments and links are grouped by in AddRow, while ID is the Id used as the
   /// tree's node key.
   /// </summary>
   public  int UniqueID { get{ return this.task.Key; } }
   public string TaskName 
   {
      get { return this.task.Name ; } 
   }
   public DateTime Start 
   {
      get 
      { 
         return this.task.Start ; 
      }
   }
   public DateTime ActualStart 
   {
      get 
      { 
         return this.task.ActualStart ; 
      }
   }
   public DateTime BaselineStart 
   {
      get 
      { 
         return this.task.BaselineStart ; 
      }
   }
   public DateTime Finish 
   {
      get 
      { 
         return this.task.Finish ; 
      }
   }
   public DateTime ActualFinish 
   {
      get 
      { 
         return this.task.ActualFinish; 
      }
   }
   public DateTime BaselineFinish 
   {
      get 
      { 
         return this.task.BaselineFinish ; 
      }
   }
   public  RowKind Type { get { return this.rowKind ; } }
   public string Duration
   {
      get 
      {
         return formatDuration( this.task.Duration  , this.task.DurationUnits );
      }
   }
   /// <summary>
   /// What we have actually working . in time .
   /// </summary>
   public string ActualDuration
   {
      get 
      {
         return formatDuration( this.task.ActualDuration  , this.task.DurationUnits );
      }
   }
   public string RemainingDuration
   {
      get 
      {
         return formatDuration( this.task.RemainingDuration  , this.task.DurationUnits );
      }
   }

   public string BaselineDuration
   {
      get 
      {
         return formatDuration( this.task.BaselineDuration , this.task.BaselineDurationUnits );
      }
   }

   public int  PercentComplete 
   {
      get 
      {
         return task.PercentComplete;
      }
   }

   public string Resource
   {
      get { return this.resources ; }
   }
   public  int Outline { get { return task.OutlineLevel ; } }
   public string Cost
   {
      get 
      {
         return FormatCost( this.task.Cost );
      }
   }
   public string FixedCost
   {
      get 
      {
         return FormatCost( task.FixedCost );
      }
   }
   public string ActualCost
   {
      get 
      {
         return FormatCost( task.ActualCost );
      }
   }
   public string RemainingCost
   {
      get 
      {
         return FormatCost( task.RemainingCost );
      }
   }
   public string BaselineCost
   {
      get 
      {
         return FormatCost( task.BaselineCost );
      }
   }
   public string OvertimeCost
   {
      get 
      {
         return FormatCost( task.OvertimeCost );
      }
   }
   public string Work
   {
      get 
      {
         return FormatWork( this.task.Work );
      }
   }
   public string BaselineWork
   {
      get 
      {
         return FormatWork( task.BaselineWork );
      }
   }
   public string ActualWork
   {
      get 
      {
         return FormatWork( task.ActualWork );
      }
   }
   public string RemainingWork
   {
      get 
      {
         return FormatWork( task.RemainingWork );
      }
   }

   private string FormatWork(double w) 
   {
      decimal ja = (decimal)w;
      decimal mil = 60000;
      // Dividing by 60000 gives the hour count printed. Example: 480000 gives "8 hrs", 60000 gives
      // "1 hr", 90000 gives "1.5 hrs".
      decimal ext = System.Math.Round(ja / mil  ,2 );
      if( ext == 1.0m )
         return "1 hr";
      return string.Concat( ext , " hrs");
   }
   private string FormatCost(double c) 
   {
      // Rounds to two decimals after dividing by 100 and adds ".00" only when there is no point,
      // so 12300 gives "123.00" but 12350 gives "123.5".
      string    s = System.Math.Round( c / 100d ,  2 ).ToString() ;
      if(  s.IndexOf('.') == -1  )
      {
         s += ".00";
      }
      return s ;
   }

   private string formatDuration( int time , short d) 
   {
      // Unit codes above 30 are shifted down by 32 and get a "?" suffix. Example: 39 is formatted
      // as unit 7 (days) followed by "?".
      bool elapsed = d > 30;
      if( elapsed == false )
      {
         return this.formatDurationValue( time , d );
      }
      else 
      {
         return this.formatDurationValue( time , (short) ( d - 32) ) + "?";
      }
   }
   private string formatDurationValue( int time , short d ) 
   {
      decimal ja = (decimal)time;
      // Each step divides the previous value and rounds to two decimals: 10 per minute, then 60
      // minutes per hour, 8 hours per day, 5 days per week, 4 weeks per month. Example: 4800 with
      // unit 7 gives 480, 8, then 1, so "1 day". Units other than 3, 5, 7, 9 and 11 return "0
      // days".
      decimal ext = System.Math.Round(ja / 10  ,2 );
      if( d == 3 )
      {
         if( ext == 1 )
            return "1 min";
         return string.Concat( ext , " mins" );
      }
      ext = System.Math.Round(ext / 60  ,2 );
      if( d == 5 )
      {
         if( ext == 1 )
            return "1 hr";
         return string.Concat( ext , " hrs" );
      }
      ext = System.Math.Round(ext / 8  ,2 );
      if( d == 7 )
      {
         if( ext == 1 )
            return "1 day";
         return string.Concat( ext , " days" );
      }
      ext = System.Math.Round(ext / 5  ,2 );
      if( d == 9 )
      {
         if( ext == 1 )
            return "1 wk";
         return string.Concat( ext , " wks" );
      }
      ext = System.Math.Round(ext / 4  ,2 );
      if( d == 11 )
      {
         if( ext == 1 )
            return "1 mon";
         return string.Concat( ext , " mons" );
      }
      return "0 days";
   }
}
/// <summary>
/// Grid and gantt chart side by side.
/// </summary>
public partial class GanttView : System.Windows.Forms.UserControl
{
   
   public GanttChartControl         Grid;

   private GanttDataSource  dataSource = null ;
   private System.Windows.Forms.Splitter splitter1;
   public GantControl            Chart;
   /// <summary>
   /// One-based number of the next page to print; PrintPage advances it and nothing in this class
   /// sets it back.
   /// </summary>
   public int  PageNumber         = 1;
   /// <summary>
   /// Filled by ComputePages on every PrintPage call.
   /// </summary>
   private int totalPages = 0 ;
   private int  pagesAcross  =  0;
   private int pagesDown  = 0 ;
   private bool printLicensed  = false ;
   private System.ComponentModel.Container components = null;

   [DllImport( "gdi32.dll", EntryPoint = "GetDeviceCaps")]
   static extern int GetDeviceCaps(IntPtr hdc, DeviceCap index);
   
   public GanttView()
	{
      InitializeComponent();
      // Only the first Button among the chart's direct child controls is hooked to reset the
      // scroll position.
      foreach(Control ch in this.Chart.Controls)
         if (ch is Button )
         {
            ch.Click +=  new EventHandler( ResetScrollPosition);
            break;
         }
	}

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components  != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}


	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
      Grid = new GanttChartControl();
      this.splitter1 = new System.Windows.Forms.Splitter();
      Chart = new GantControl();
      this.SuspendLayout();
      // 
      // grid1
      // 
      this.Grid.AutoScroll = true;
      this.Grid.Dock = System.Windows.Forms.DockStyle.Left;
      this.Grid.Location = new System.Drawing.Point(0, 0);
      this.Grid.Name = "grid1";
      this.Grid.Size = new System.Drawing.Size(176, 488);
      this.Grid.TabIndex = 0;
      this.Grid.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.grid_MouseWheel);
      // 
      // splitter1
      // 
      this.splitter1.Location = new System.Drawing.Point(176, 0);
      this.splitter1.MinExtra = 100;
      this.splitter1.MinSize = 100;
      this.splitter1.Name = "splitter1";
      this.splitter1.Size = new System.Drawing.Size(8, 488);
      this.splitter1.TabIndex = 1;
      this.splitter1.TabStop = false;
      // 
      // gantView1
      // 
      this.Chart.AlternateBackColor = Color.White;
      this.Chart.CaptionBackColor = Color.RoyalBlue;
      this.Chart.CaptionFillColor2 = Color.MidnightBlue;
      this.Chart.CaptionTextColor = Color.White;
      this.Chart.CaptionHeight = 20;
      this.Chart.BackgroundColor = Color.White;
      this.Chart.RowHeight = 20;
      this.Chart.DayBarHeight = 19;
      this.Chart.DayLineColor = Color.Silver;
      this.Chart.Dock = DockStyle.Fill;
      this.Chart.EndDate = new System.DateTime(2005, 1, 3, 0, 0, 0, 0);
      this.Chart.TaskBackColor = Color.RoyalBlue;
      this.Chart.TaskBackColor2 = Color.DodgerBlue;
      this.Chart.TaskBorderColor = Color.Black;
      this.Chart.TaskTextColor = Color.Orange;
      this.Chart.CellTextColor = Color.Empty;
      this.Chart.GridLineColor = Color.Black;
      this.Chart.DayWidth = 20;
      this.Chart.WeekendLineColor = Color.PeachPuff;
      this.Chart.Location = new System.Drawing.Point(184, 0);
      this.Chart.MilestoneColor = Color.Black;
      this.Chart.Name = "gantView1";
      this.Chart.FillGridLines = false;
      this.Chart.FillVerticalLines = true;
      this.Chart.FillWeekends = true;
      this.Chart.GanttBackColor = Color.White;
      this.Chart.Size = new System.Drawing.Size(512, 488);
      this.Chart.StartDate = new System.DateTime(2003, 12, 29, 0, 0, 0, 0);
      this.Chart.TabIndex = 2;
      this.Chart.VerticalLineColor = Color.Gainsboro;
      this.Chart.WeekLineColor = Color.DarkGray;
      this.Chart.WeekendColor = Color.WhiteSmoke;
      this.Chart.Scroll += new System.Windows.Forms.ScrollEventHandler(this.chart_Scroll);
      // 
      // MPPView
      // 
      this.Controls.Add(this.Chart);
      this.Controls.Add(this.splitter1);
      this.Controls.Add(this.Grid);
      this.Name = "MPPView";
      this.Size = new System.Drawing.Size(696, 488);
      this.Load +=  new EventHandler(GanttView_Load);
      this.ResumeLayout(false);

	}
 

   private void GanttView_Load(object sender, EventArgs e)
   {
   }

   /// <summary>
   /// Grid and chart receive the same instance; SetData has to run before FilterModel, which uses
   /// dataSource.
   /// </summary>
   public void SetData( ref GanttDataSource m ) 
   {
      dataSource = m;
      this.Grid.SetModel( ref m);
      this.Chart.SetProjectData(ref m);
   }

   /// <summary>
   /// Rebuilds and filters the Model.
   /// </summary>
   public void FilterModel(string f ) 
   {
      this.dataSource.RebuildFlatList( f );
      this.Grid.BindData();
      // Filtering changes the row set, so the chart goes back to the top-left before repainting.
      this.Chart.TopRow = 0;
      this.Chart.ScrollLeft = 0;
      this.Chart.Refresh();
   }

   /// <summary>
   /// Reset to default short view
   /// </summary>
   public void ZoomIn()
   {
      // Each zoom method swaps the chart's renderer and then returns both panes to the top-left.
      Chart.UseCompactRenderer();
      ResetScrollPosition( null , null );
   }
   /// <summary>
   /// Reset to default long view
   /// </summary>
   public void ZoomOut()
   {
      Chart.UseStandardRenderer();
      ResetScrollPosition( null , null );
   }

   /// <summary>
   /// Reset to default longer view
   /// </summary>
   public void ResetZoom()
   {
      Chart.UseAlternateRenderer();
      ResetScrollPosition( null , null );
   }
   public void SetCellText(string columnName , bool shown)
   {
      // The two-argument overload always applies column widths.
      this.SetCellText(columnName, shown, true );
   }
   public void SetCellText(string columnName , bool shown, bool applyWidths)
   {
      this.Grid.SetColumnHidden( columnName, shown , applyWidths);
   }



   #region Printing

   /// <summary>
   /// PrintPage calls this for every page with the clipped page rectangle. Example: 3 pages across
   /// and 2 down give 6.
   /// </summary>
   public void ComputePages( Rectangle bounds  ) 
   {
      pagesAcross =   this.Chart.GetPagesAcross( bounds  );
      pagesDown = this.Chart.GetPagesDown( bounds  );
      // The page total is across times down.
      totalPages = pagesAcross * pagesDown;
   }

   public void ResetScroll() 
   {
      this.Chart.CurrentPageRow = 0;
      this.Chart.CurrentPageColumn = 0;
   }

   public void PrintPage( System.Drawing.Printing.PrintPageEventArgs e , bool printLic, int notverbose)
   {
      System.Drawing.Graphics g = e.Graphics;

      g.PageUnit = GraphicsUnit.Point; 
      this.printLicensed = printLic ;

      // An unlicensed call with notverbose of 1 or more skips the message and prints with the
      // offset-adjusted bounds.
      if ( printLic == false && notverbose < 1 )
      {
         MessageBox.Show( "The current license doesn't allow printing." , "License Issue");
         e.HasMorePages = false;
         return ;
      }

      Rectangle pageBounds = GetPrintBounds(e, printLic );

      RectangleF  Page = pageBounds;
      // Limits the page to the area the Graphics can draw on, then frames, clips and moves the
      // origin to its top-left.
      Page = ClipArea(g, Rectangle.Truncate( Page) );
      e.Graphics.DrawRectangle(Pens.Black, Page.X , Page.Y , Page.Width , Page.Height );

      g.SetClip(Page);

      float T = Page.X;
      g.TranslateTransform(T , Page.Y);

      Rectangle   ViewPage = new Rectangle((int) Page.X, (int)Page.Y, (int)Page.Width, (int)Page.Height);
      ComputePages(ViewPage);
      Chart.PrintPage(g, null , ViewPage, PageNumber);
        
      // Example with 6 pages: after page 6 PageNumber becomes 7, which exceeds the total and ends
      // the job.
      PageNumber++;

      // Check for more pages
      if (PageNumber <= totalPages) 
         e.HasMorePages = true;
      else
         e.HasMorePages = false;
   }

   /// <summary>
   /// Licensed printing uses the margin bounds as they are; otherwise they are shifted up and left
   /// by the printer's unprintable offset.
   /// </summary>
   private static Rectangle GetPrintBounds(System.Drawing.Printing.PrintPageEventArgs e , bool printLic )
   {
      if( printLic )
      {   
         return e.MarginBounds;
      }

      int graphicWidth = 0 ; 
      int graphicHeight = 0 ;

      {
         // GetHdc has to be matched by ReleaseHdc before the Graphics is used again, so the
         // release sits in finally.
         IntPtr hdc     = e.Graphics.GetHdc();
         try 
         {
            graphicWidth   = GetDeviceCaps(hdc, DeviceCap.PhysicalOffsetX);
            graphicHeight  = GetDeviceCaps(hdc, DeviceCap.PhysicalOffsetY );
         }
         finally
         {
            e.Graphics.ReleaseHdc(hdc);
         }
      }

      Rectangle bounds    = e.MarginBounds;

      int hres           = (int) e.Graphics.DpiX;
      int vres           = (int) e.Graphics.DpiY;

      // Converts device pixels to hundredths of an inch by integer division. Example: an offset of
      // 50 at 600 dpi moves the bounds by 8.
      bounds.Offset(-1 * (graphicWidth * 100  / hres), -1 * (graphicHeight * 100  / vres));
      return bounds;
   }
   /// <summary>
   /// The part of the rectangle that the Graphics can draw on.
   /// </summary>
   public static RectangleF ClipArea( Graphics g , Rectangle r )
   {
      // Returns an empty rectangle when the two do not overlap.
      return RectangleF.Intersect( r , g.VisibleClipBounds );
   }
   /// <summary>
   /// Maps device points to world space in place by inverting the Graphics' world transform,
   /// which for screen drawing is the whole device mapping; Graphics.TransformPoints is not
   /// implemented by Mono's libgdiplus.
   /// </summary>
   public static void DeviceToWorld( Graphics g , PointF[] points )
   {
      // The Transform getter returns a copy, so inverting it leaves the Graphics' own transform
      // unchanged.
      System.Drawing.Drawing2D.Matrix toWorld = g.Transform;
      toWorld.Invert();
      toWorld.TransformPoints( points );
   }

   /// <summary>
   /// Index values passed to GetDeviceCaps for the printer's physical offsets.
   /// </summary>
   private enum DeviceCap : int
   {
      PhysicalOffsetX = 112,
      PhysicalOffsetY = 113,
   }
   #endregion

   private void chart_Scroll(object sender, ScrollEventArgs e)
   {
      // Forwards chart scrolling so the grid's rows stay aligned with the chart bars.
      this.Grid.OnGridScroll( sender , e );
   }

   private void grid_MouseWheel(object sender , MouseEventArgs e )
   {
      // Wheel deltas come in steps of 120 per notch. Example: one notch with 3 scroll lines gives
      // 120 × 3 / 120 = 3 rows, and the sign sets the direction.
      int delta = (e.Delta * System.Windows.Forms.SystemInformation.MouseWheelScrollLines / 120 );
      this.Chart.ScrollRows( delta );
   }

   private void ResetScrollPosition(object sender, System.EventArgs e)
   {
      this.Chart.TopRow = 0;
      this.Chart.ScrollLeft = 0;
      this.Chart.Invalidate();
      // The grid gets a First scroll to position 0 so it matches the chart's top row.
      this.Grid.OnGridScroll(sender, new ScrollEventArgs(ScrollEventType.First, 0));//sets to top of the grid
   }
}
}
