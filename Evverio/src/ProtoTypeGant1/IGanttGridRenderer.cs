/*
 * Sets out what a Gantt renderer must provide to draw the chart and split it into printed pages.
 * Captions and the grid each have a whole-range method and an item method that takes an x offset
 * and one day. Callers pass colours, pens and sizes in, so an implementation needs no settings of
 * its own. The clip-date methods turn a horizontal scroll value into the first and last dates on
 * screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace ProtoTypeGant1
{
	public interface IGanttGridRenderer
	{
		float GetGridDivisions();
		/// <summary>
		/// Takes no arguments, so any new division count must come from the implementing object's
		/// own state.
		/// </summary>
		void SetGridDivisions();
		void DrawCaption(Graphics g, Rectangle clipRect, DateTime currentDay, DateTime endDay,
			DateTime startRange, DateTime endRange, int gridWidth, Pen weekGridPen, Pen gridPen, int captionHeight, int dayBarHeight,
			Color captionBackColor, Color captionBackColor2, SolidBrush textBrush);
		void DrawCaptionItem( Graphics g, int xoffset, DateTime currentDay,  Pen gridPen,
			int gridWidth, int captionHeight, int dayBarHeight, Color captionBackColor, Color captionBackColor2, SolidBrush textBrush);
		void DrawGrid( Graphics g, Rectangle clipRect, int gridHeight, DateTime currentDay, 
			DateTime endDay, int rowCount, DateTime startRange, int gridWidth, Color rowColor, int captionHeight, int dayBarHeight, 
			Color altRowColor, int dataRowHeight, int clientWidth, bool renderHorizLines, Color horizontalLine, bool renderWeekEnds, Color gantWeekEndColor, 
			Color verticalLine, Pen weekGridPen);
		void DrawGridItem(Graphics g, int xoffset, DateTime currentDay, DateTime endOfGantt, int rowCount, int gridHeight, bool renderWeekEnds, 
			Color gantWeekEndColor, int captionHeight, int dayBarHeight, int gridWidth, Color verticalLine, Pen weekGridPen);
		void UpdateView(GanttDataSource myModel, ItemCollection renderList, DateTime startRange, DateTime endRange, int dataRowHeight, int gridWidth,
			int captionHeight, int dayBarHeight );
		/// <summary>
		/// The date returned here can be passed as clipDate to GetClipEndDate, which adds the
		/// visible client width to it.
		/// </summary>
		DateTime GetClipDate(int hScrollValue, int gridWidth, DateTime startRange);
		DateTime GetClipEndDate(DateTime clipDate, int clientWidth, int gridWidth);
		PointF TranslateScreenToLogical( Graphics g, PointF pt);
		/// <summary>
		/// Returns a count and also writes three totals through ref parameters, so callers must
		/// pass variables that already hold values.
		/// </summary>
		int GetPagesAcross(Rectangle clipRect, int gridWidth, int gridSectionWidth, DateTime startRange, DateTime endRange, ref int totalPages, 
			ref int totalPagesX, ref int totalPagesY);
		int GetPagesDown(Rectangle clipRect, ItemCollection renderList, int dataRowHeight, int captionHeight, int dayBarHeight, ref int totalPages, 
			ref int totalPagesX, ref int totalPagesY);
		/// <summary>
		/// Graphics is passed by ref, so an implementation may replace the caller's Graphics object
		/// while printing one page at pageX and pageY.
		/// </summary>
		void PrintDrawGant(GantControl parent, GanttLayout layout, ref Graphics g, Rectangle clipRect, int dataRowHeight, int dayBarHeight, int captionHeight,
			int pageX, int pageY,DateTime startRange, DateTime endRange, int gridWidth);
	}

}
