/*
 * Holds a Gantt view's layout settings in fields exposed as plain get/set properties, with no
 * checks and no derived values; other code reads and changes them directly.
 */
using System.Windows.Forms;


namespace ProtoTypeGant1
{
	public class GanttLayout
	{
		// Fields...
		private GanttViewMode    mMode;
		private int              mDayBarHeight               = 19;
		private int              mCaptionHeight              = 20;
		private int              mDataRowHeight              = 20;
		private int              mGridSectionWidth           = 0;
		private float            mScaleX                     = 1.0f;
		private float            mScaleY                     = 1.0f;
		private int              mPagesAcross                =  1;
		private int              mPagesDown                  = 1;
		private int              mScrollOffset               = 0;
		private bool 			 mFitToPage			 = true;

		/// <summary>
		/// Keeps the field initializers and leaves mMode at GanttViewMode's zero value, whereas the
		/// four-argument constructor sets Detailed.
		/// </summary>
		public GanttLayout()
		{
		}

		/// <summary>
		/// Sets the four sizes through their fields and Mode through its property; the scales, page
		/// counts, scroll offset and FitToPage keep their initial values.
		/// </summary>
		public GanttLayout (int dayBarHeight, int captionHeight, int dataRowHeight, int gridSectionWidth)
		{
			mDayBarHeight = dayBarHeight;
			mDataRowHeight = dataRowHeight;
			mCaptionHeight = captionHeight;
			mGridSectionWidth = gridSectionWidth;
			Mode = GanttViewMode.Detailed;
		}
		public GanttViewMode Mode
		{
		
			get{ return mMode; }
			set{ mMode =value; } 
		
		}
		
		/// <summary>
		/// These setters accept any value, including zero or negative page counts and scales,
		/// without checking.
		/// </summary>
		public int PagesAcross 
		{
			get{ return mPagesAcross ; }
			set{mPagesAcross = value ; }
		}

		public int PagesDown
		{
			get{ return mPagesDown ; }
			set{mPagesDown = value ; }
		}

		public float ScaleX
		{
			get{ return mScaleX; }
			set{ mScaleX = value;  }

		}

		public float ScaleY
		{
			get{ return mScaleY; }
			set{ mScaleY = value; }
		}

		public int DayBarHeight
		{
			get{ return mDayBarHeight; }
			set{ mDayBarHeight = value; }
		}

		public int CaptionHeight
		{
			get{ return mCaptionHeight; }
			set{ mCaptionHeight = value; }
		}

		public int GridSectionWidth 
		{
			get{ return mGridSectionWidth; }
			set{ mGridSectionWidth = value; }
		}

		public int DataRowHeight
		{
			get{ return mDataRowHeight; }
			set{ mDataRowHeight = value; }
		}

		public int ScrollOffset
		{
			get { return mScrollOffset;}
			set{ mScrollOffset = value;}
		}
		public bool FitToPage 
		{
			get {  return mFitToPage;}
			set {mFitToPage = value;}
		}
	}
}
