/*
 * Shows project tasks in a data grid and prints the same task list page by page for a Gantt view.
 * The constructor builds one table style whose columns map to task row properties, and BindData
 * binds the grid to the model's visible rows. A list of hidden column names drives two things: the
 * on-screen widths (width 0 while hidden) and which cells the printing methods draw. SetModel
 * subscribes to the model's row changes so the grid re-reads its list, and the toggle and click
 * handlers move the parent view's chart to the matching top row. PaintPage draws task rows and
 * then column headers using the shared layout, which must be assigned through Layout first and
 * receives the printed grid width.
 */
#region Using directives
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
#endregion
namespace ProtoTypeGant1 {
    public partial class GanttChartControl : System.Windows.Forms.UserControl {
        /// <summary>
        /// The grid that shows the task rows. Its single table style, built in InitializeColumns,
        /// is where every method looks up column widths by mapping name, so printed widths follow
        /// the widths on screen.
        /// </summary>
        private ColumnHeaderClickGrid grid;
        /// <summary>
        /// Task source. Its VisibleRows feed the grid, its VisibleList feeds printing, and its
        /// RowChanged event triggers OnModelChanged. It is set through SetModel, which must run
        /// before BindData, toggling or printing, since those read it.
        /// </summary>
        private GanttDataSource model;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Holds column mapping names such as "Cost", not header texts. The same name can appear
        /// more than once, because SetColumnHidden adds without checking.
        /// </summary>
        private ArrayList hiddenColumns = new ArrayList(); // ArrayList to store all the columns which should not be shown
        /// <summary>
        /// Point that GetCurrentCell hit tests, in grid client coordinates as HitTest expects.
        /// </summary>
        private Point mousePosition;
        /// <summary>
        /// Shared sizes for printing (caption, day bar and data row heights); DrawColumnHeaders and
        /// ComputeTotalWidth write the grid section width back into it. It stays null until the
        /// Layout setter runs, and every drawing method reads it.
        /// </summary>
        private GanttLayout layout;
        /// <summary>
        /// Designer setup must come first so the grid exists before InitializeColumns adds its
        /// table style to it.
        /// </summary>
        public GanttChartControl() {
            InitializeComponent();
            InitializeColumns();
        }
        /// <summary>
        /// Hit tests the stored mouse position rather than reading the grid's current cell. Outside
        /// any cell the row comes back as -1, which OnNodeToggled and OnGridClick check for before
        /// using it.
        /// </summary>
        public DataGridCell GetCurrentCell() {
            DataGrid.HitTestInfo hit = grid.HitTest(mousePosition);
            return new DataGridCell(hit.Row, hit.Column);
        }
        /// <summary>
        /// Needs SetModel to have run first. After binding, the widths are reapplied so columns
        /// already in the hidden list get width 0 in the grid.
        /// </summary>
        public void BindData() {
            grid.DataSource = model.VisibleRows;
            ApplyColumnWidths();
        }
        /// <summary>
        /// Brings each listed column's width in line with the hidden list: hidden ones are set to
        /// 0, and shown ones at 0 get the width given here. ID and the icon column are not in this
        /// list, so their widths are left alone. Restored widths can differ from the starting ones:
        /// Details starts at 300 but comes back at 165 after being hidden and shown again.
        /// </summary>
        private void ApplyColumnWidths() {
            ToggleColumnWidth("Details", 165);
            ToggleColumnWidth("Type", 65);
            ToggleColumnWidth("Resource", 65);
            ToggleColumnWidth("Work", 65);
            ToggleColumnWidth("BaselineWork", 65);
            ToggleColumnWidth("ActualWork", 65);
            ToggleColumnWidth("RemainingWork", 65);
            ToggleColumnWidth("Cost", 65);
            ToggleColumnWidth("FixedCost", 65);
            ToggleColumnWidth("BaselineCost", 65);
            ToggleColumnWidth("ActualCost", 65);
            ToggleColumnWidth("RemainingCost", 65);
            ToggleColumnWidth("OvertimeCost", 65);
            ToggleColumnWidth("Start", 65);
            ToggleColumnWidth("BaselineStart", 65);
            ToggleColumnWidth("ActualStart", 65);
            ToggleColumnWidth("Finish", 65);
            ToggleColumnWidth("BaselineFinish", 65);
            ToggleColumnWidth("ActualFinish", 65);
            ToggleColumnWidth("Duration", 65);
            ToggleColumnWidth("BaselineDuration", 65);
            ToggleColumnWidth("ActualDuration", 65);
            ToggleColumnWidth("RemainingDuration", 65);
            ToggleColumnWidth("PercentComplete", 30);
            // RefreshColumnLayout runs once, after all widths are set, not after each column.
            RefreshColumnLayout();
        }
        private void ToggleColumnWidth(string columnName, int width) {
            // hidden columns get no width, shown columns without width get the given width back
            DataGridColumnStyle column = null;
            GridTableStylesCollection tableStyles = grid.TableStyles;
            // Looks the column up by mapping name in the first and only table style; the name must
            // match one added in InitializeColumns.
            column = tableStyles[0].GridColumnStyles[columnName];
            if (hiddenColumns.Contains(columnName)) {
                if (column.Width > 0) {
                    column.Width = 0;
                }
                return;
            }
            // Only a width of exactly 0 is restored, so a shown column the user resized to 90
            // keeps 90 instead of going back to 65.
            if (column.Width == 0) {
                column.Width = width;
            }
        }
        /// <summary>
        /// A true shown argument removes the name from the hidden list and false adds it. Passing
        /// false for applyWidths lets a caller change several columns and apply the widths once at
        /// the end.
        /// </summary>
        public void SetColumnHidden(string columnName, bool shown, bool applyWidths) {
            if (shown) //Remove from arrayList of hidden columns
            {
                // Removes only the first match, so a column hidden twice is stored twice and stays
                // hidden after one show call. Removing a name that is not in the list does
                // nothing.
                hiddenColumns.Remove(columnName);
            } else //Add to arrayList of hidden columns
            {
                hiddenColumns.Add(columnName);
            }
            if (applyWidths) ApplyColumnWidths();
        }
        /// <summary>
        /// RefreshColumnLayout runs on every paint, before the base class draws, so whatever it
        /// updates is in place for this paint.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
            RefreshColumnLayout();
            base.OnPaint(e);
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Designer components are released only on an explicit dispose; on finalization only
            // the base class cleans up.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the one table style the grid uses. Its MappingName must be "ArrayList" because
        /// the DataGrid matches a table style to a list by the list's type name, and the grid is
        /// bound to an ArrayList; with another name the grid would fall back to its default
        /// columns. The order in which columns are added here is the on-screen order, which the
        /// printing methods repeat apart from the icon column.
        /// </summary>
        private void InitializeColumns() {
            DataGridTableStyle tableStyle = new DataGridTableStyle();
            tableStyle.MappingName = "ArrayList";
            // ID uses ReadOnlyTextColumn, which the assignment shows is a DataGridTextBoxColumn,
            // so it fits in the same collection; ReadOnly is set on it as well.
            DataGridTextBoxColumn idColumn = new ReadOnlyTextColumn();
            idColumn.HeaderText = "ID";
            idColumn.MappingName = "ID";
            idColumn.ReadOnly = true;
            idColumn.Width = 20;
            tableStyle.GridColumnStyles.Add(idColumn);
            // The icon column maps to each row's Icons property. It is never printed, and it is
            // not among the columns that ApplyColumnWidths or ComputeTotalWidth handle, so hiding
            // it changes no width.
            ImageSequenceColumn iconColumn = new ImageSequenceColumn();
            iconColumn.HeaderText = "Info";
            iconColumn.MappingName = "Icons";
            iconColumn.ReadOnly = true;
            iconColumn.Width = 50;
            // The icons come from resources embedded in the assembly. If a name doesn't match, the
            // stream is null and creating the Bitmap fails. The numbers 1 to 3 are the icon ids.
            // OnIconClicked treats 1 as the notes icon. Each icon is a copy of the bitmap read, so
            // it doesn't need the stream once that is closed.
            Stream stream = GetType().Assembly.GetManifestResourceStream("Evverio.Gant.note.jpg");
            using (Bitmap image = new Bitmap(stream)) iconColumn.AddBitmap(1, new Bitmap(image));
            stream.Close();
            stream = GetType().Assembly.GetManifestResourceStream("Evverio.Gant.tick.jpg");
            using (Bitmap image = new Bitmap(stream)) iconColumn.AddBitmap(2, new Bitmap(image));
            stream.Close();
            stream = GetType().Assembly.GetManifestResourceStream("Evverio.Gant.constraint.jpg");
            using (Bitmap image = new Bitmap(stream)) iconColumn.AddBitmap(3, new Bitmap(image));
            stream.Close();
            // Double clicks in the icon column reach OnIconClicked, which acts only on icon 1.
            iconColumn.CellDoubleClicked += new ColumnEventHandler(this.OnIconClicked);
            tableStyle.GridColumnStyles.Add(iconColumn);
            // The Details column draws the task name with an expand and contract toggle, and its
            // pressed images reuse the normal ones. A click on the toggle goes to OnNodeToggled.
            GanttBarColumn taskNameColumn = new GanttBarColumn();
            taskNameColumn.HeaderText = "Task Name";
            taskNameColumn.MappingName = "Details";
            taskNameColumn.ExpandImageResource = "Evverio.Gant.expand.bmp";
            taskNameColumn.ExpandPressedImageResource = "Evverio.Gant.expand.bmp";
            taskNameColumn.ContractImageResource = "Evverio.Gant.contract.bmp";
            taskNameColumn.ContractPressedImageResource = "Evverio.Gant.contract.bmp";
            taskNameColumn.Width = 300;
            taskNameColumn.ToggleClicked += new GanttEventHandler(this.OnNodeToggled);
            tableStyle.GridColumnStyles.Add(taskNameColumn);
            // The remaining columns are plain read-only text columns. One variable is reused, and
            // each step creates a fresh column style before setting it up and adding it.
            DataGridTextBoxColumn column = new DataGridTextBoxColumn();
            column.HeaderText = "Type";
            column.MappingName = "Type";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Start";
            column.MappingName = "Start";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Baseline Start";
            column.MappingName = "BaselineStart";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Actual Start";
            column.MappingName = "ActualStart";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Finish";
            column.MappingName = "Finish";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Baseline Finish";
            column.MappingName = "BaselineFinish";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Actual Finish";
            column.MappingName = "ActualFinish";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Duration";
            column.MappingName = "Duration";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Baseline Duration";
            column.MappingName = "BaselineDuration";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Actual Duration";
            column.MappingName = "ActualDuration";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Remaining Duration";
            column.MappingName = "RemainingDuration";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            // Percent complete gets the narrow width 30, the same width ApplyColumnWidths restores
            // for it.
            column.HeaderText = "%";
            column.MappingName = "PercentComplete";
            column.ReadOnly = true;
            column.Width = 30;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Resource";
            column.MappingName = "Resource";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Work";
            column.MappingName = "Work";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Baseline Work";
            column.MappingName = "BaselineWork";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Actual Work";
            column.MappingName = "ActualWork";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Remaining Work";
            column.MappingName = "RemainingWork";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Cost";
            column.MappingName = "Cost";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Baseline Cost";
            column.MappingName = "BaselineCost";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Fixed Cost";
            column.MappingName = "FixedCost";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Actual Cost";
            column.MappingName = "ActualCost";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Remaining Cost";
            column.MappingName = "RemainingCost";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            column = new DataGridTextBoxColumn();
            column.HeaderText = "Overtime Cost";
            column.MappingName = "OvertimeCost";
            column.ReadOnly = true;
            column.Width = 65;
            tableStyle.GridColumnStyles.Add(column);
            // Clearing first leaves this as the only style, so TableStyles[0], which the other
            // methods read, is this style.
            this.grid.TableStyles.Clear();
            this.grid.TableStyles.Add(tableStyle);
            // Row height for the on-screen grid only; printing spaces its rows by the layout's
            // DataRowHeight instead.
            this.grid.PreferredRowHeight = 19;
        }
        /// <summary>
        /// Unhooks the handler from any previous model before subscribing to the new one, so a
        /// replaced model no longer refreshes this grid. Removing with a new delegate works because
        /// delegates compare equal by target and method. A null argument throws at the subscription
        /// line.
        /// </summary>
        public void SetModel(ref GanttDataSource model) {
            if (this.model != null) {
                this.model.RowChanged -= new GanttGridBase.RowChangedHandler(this.OnModelChanged);
            }
            this.model = model;
            this.model.RowChanged += new GanttGridBase.RowChangedHandler(this.OnModelChanged);
        }
        /// <summary>
        /// An ArrayList raises no list change notifications, so the grid cannot see rows added,
        /// removed or reordered on its own. Refreshing the CurrencyManager makes it re-read the
        /// list. Before BindData the data source is null and nothing happens.
        /// </summary>
        public void OnModelChanged(object sender, System.EventArgs e) {
            //Refresh table source when VisibleList is changed
            if (this.grid.DataSource != null) {
                // The binding context key is the same source and member the grid uses, so this is
                // the manager the grid itself reads from.
                CurrencyManager manager = (CurrencyManager)this.grid.BindingContext[this.grid.DataSource, this.grid.DataMember];
                manager.Refresh();
            }
        }
        public void OnGridScroll(object sender, System.Windows.Forms.ScrollEventArgs e) {
            // Passes the sender and the scroll arguments straight to the grid's OnVerticalScroll.
            this.grid.OnVerticalScroll(sender, e);
        }
        /// <summary>
        /// Runs when a row's expand or contract toggle is clicked. It finds the row by index in the
        /// bound ArrayList, asks the model to toggle that task by ID, and reselects the clicked
        /// cell. It then sets the chart's top row to the row under the stored mouse position, or to
        /// 0 when there is none. The parent must be a GanttView, or the cast throws.
        /// </summary>
        private void OnNodeToggled(object sender, CellEventArgs e) {
            // e.Row is a position in the bound list of visible rows, while the model toggles by
            // task ID, so the row is fetched first to get its ID.
            Object item = ((ArrayList)this.grid.DataSource)[e.Row];
            GanttRow row = (GanttRow)item;
            this.model.ToggleExpanded(row.ID);
            this.grid.CurrentCell = new DataGridCell(e.Row, e.Column);
            DataGridCell cell = GetCurrentCell();
            // TopRow is set to the grid's row number, so the chart starts at the same row index as
            // the grid.
            GantControl chart = ((GanttView)this.Parent).Chart;
            if (cell.RowNumber != -1)
                chart.TopRow = cell.RowNumber;
            else
                chart.TopRow = 0;
        }
        // <summary>
        // Shows the notes of the task whose notes icon was clicked
        // </summary>
        private void OnIconClicked(object sender, ColumnEventArgs e) {
            //Icon 1 is the notes icon
            if (e.Icon == 1) {
                // The row index from the event indexes the bound ArrayList directly, the same list
                // the grid shows.
                ArrayList rows = (ArrayList)this.grid.DataSource;
                GanttRow row = (GanttRow)rows[e.Row];
                NotesForm notesForm = new NotesForm();
                // A task named Design gets the title "Design - Notes".
                notesForm.Text = String.Format("{0} - Notes", row.TaskName);
                notesForm.RtfText = row.Record.Notes;
                // Shown modally over the parent form. Forms shown with ShowDialog are hidden, not
                // disposed, when they close, hence the explicit Dispose.
                notesForm.ShowDialog(this.ParentForm);
                notesForm.Dispose();
            }
        }
        /// <summary>
        /// On a click in the grid, moves the chart's top row to the row under the mouse when there
        /// is one. Otherwise it leaves the chart as it is, unlike OnNodeToggled, which resets it to
        /// 0.
        /// </summary>
        private void OnGridClick(object sender, System.EventArgs e) {
            DataGridCell cell = GetCurrentCell();
            if (cell.RowNumber != -1)
                ((GanttView)this.Parent).Chart.TopRow = cell.RowNumber;
        }
        /// <summary>
        /// Prints one page of the task grid, where pageColumn picks the horizontal slice and
        /// pageRow picks the vertical one. Rows and headers are drawn in separate graphics
        /// containers, so each can have its own translation and the caller's state comes back after
        /// EndContainer. The from and to dates only filter which tasks are printed.
        /// </summary>
        public void PaintPage(ref Graphics graphics, int pageColumn, int pageRow, Rectangle bounds, DateTime from, DateTime to) {
            // The page unit is captured before the first container and applied again inside each
            // one, so both parts draw in the caller's unit.
            GraphicsUnit unit = graphics.PageUnit;
            System.Drawing.Drawing2D.GraphicsContainer rowsContainer = graphics.BeginContainer();
            // Translate to left and up to the rows of the page
            graphics.PageUnit = unit;
            // The horizontal shift is one whole page width per page column. The vertical shift is
            // only the part of the page height left below the header, per page row, because the
            // header is drawn again on every page. Example: bounds 800 by 1000, CaptionHeight 30
            // and DayBarHeight 20 give pageColumn 1, pageRow 2 a shift of (-800, -1900).
            graphics.TranslateTransform(-1 * pageColumn * bounds.Width, -1 * (bounds.Height - layout.DayBarHeight - layout.CaptionHeight) * pageRow);
            // Draw Tasks
            DrawTaskRows(graphics, bounds, from, to);
            // Ending the rows container restores the state from before it, so the header
            // translation below starts from the caller's transform, not from the row shift.
            graphics.EndContainer(rowsContainer);
            System.Drawing.Drawing2D.GraphicsContainer headerContainer = graphics.BeginContainer();
            // Translate to left
            graphics.PageUnit = unit;
            // Headers move only horizontally, so they stay at the top of every page while the rows
            // below them shift with the page row.
            graphics.TranslateTransform(-1 * pageColumn * bounds.Width, 0);
            // Draw Columns
            DrawColumnHeaders(graphics, bounds);
            graphics.EndContainer(headerContainer);
        }
        /// <summary>
        /// Draws one line for each task in the model's visible list whose dates overlap from to to,
        /// starting just below the header band. Each line walks the columns in a fixed order, skips
        /// hidden names, and moves x on by each drawn column's current grid width, so a column
        /// resized on screen prints at that width. Every cell shares the same font and brush, which
        /// are disposed at the end.
        /// </summary>
        private void DrawTaskRows(Graphics graphics, Rectangle bounds, DateTime from, DateTime to) {
            Font font = new System.Drawing.Font("Arial", 8);
            SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black);
            int y = layout.CaptionHeight + layout.DayBarHeight;
            // Counts printed lines only, starting at 1, and sets the shading: odd lines white,
            // even lines beige.
            int rowNumber = 1;
            foreach (ItemPlacement placement in this.model.VisibleList) {
                // Skips tasks wholly outside the range. With from on day 10 and to on day 20, a
                // task from day 1 to day 9 or one starting on day 21 is skipped, while one from
                // day 5 to day 12 is printed. Skipped tasks move neither y nor rowNumber.
                if (placement.Task.Start > to || placement.Task.Finish < from)
                    continue;
                int x = 0;
                GridColumnStylesCollection styles = this.grid.TableStyles[0].GridColumnStyles;
                DataGridColumnStyle column = null;
                //Draw Id cell
                column = styles["ID"];
                // Whether the ID cell is drawn depends on the hidden list alone; its width is the
                // ID column's grid width.
                if (!this.hiddenColumns.Contains("ID")) {
                    DrawCell(graphics, placement.Task.ID.ToString(), x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }
                //Draw task name cell
                column = styles["Details"];
                if (!this.hiddenColumns.Contains("Details")) { // if the cell needs to be printed
                    // The task name cell is drawn here rather than through DrawCell, because its
                    // text is indented by outline level.
                    Rectangle cell = new Rectangle(x, y, column.Width, layout.DataRowHeight);
                    // Same parity shading as DrawCell, so the name cell matches the rest of its
                    // line.
                    if (rowNumber % 2 == 0) graphics.FillRectangle(Brushes.Beige, cell);
                    else graphics.FillRectangle(Brushes.White, cell);
                    graphics.DrawRectangle(System.Drawing.Pens.Black, cell);

                    // Indents 20 units per outline level and narrows the text area by the same
                    // amount: at Outline 2 in a 165-wide column, the text starts 40 in and has 125
                    // left.
                    Rectangle textArea = new Rectangle(x + 20 * placement.Task.Outline, y, column.Width - 20 * placement.Task.Outline, layout.DataRowHeight);
                    StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
                    format.Trimming = StringTrimming.Character;
                    format.LineAlignment = StringAlignment.Center;
                    // The name is drawn centred vertically, without wrapping, and trimmed at the
                    // last character that fits.
                    graphics.DrawString(placement.Task.TaskName.ToString(), font, brush, textArea, format);
                    format.Dispose();
                    x = x + column.Width;
                }

                //Draw Task Type cell
                column = styles["Type"];
                if (!this.hiddenColumns.Contains("Type")) {
                    DrawCell(graphics, placement.Task.Type.ToString(), x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Start cell
                column = styles["Start"];
                if (!this.hiddenColumns.Contains("Start")) {
                    String text;
                    // DateTime.MinValue marks an unset date and prints as an empty cell. Other
                    // dates print as short date plus short time in the current culture.
                    if (!(placement.Task.Start == DateTime.MinValue))
                        text = placement.Task.Start.ToShortDateString() + " " + placement.Task.Start.ToShortTimeString(); else text = "";
                    DrawCell(graphics, text, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Baseline Start cell
                column = styles["BaselineStart"];
                if (!this.hiddenColumns.Contains("BaselineStart")) {
                    String text;
                    if (!(placement.Task.BaselineStart == DateTime.MinValue))
                        text = placement.Task.BaselineStart.ToShortDateString() + " " + placement.Task.BaselineStart.ToShortTimeString(); else text = "";
                    DrawCell(graphics, text, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Actual Start cell
                column = styles["ActualStart"];
                if (!this.hiddenColumns.Contains("ActualStart")) { // if the cell needs to be printed
                    String text;
                    if (!(placement.Task.ActualStart == DateTime.MinValue))
                        text = placement.Task.ActualStart.ToShortDateString() + " " + placement.Task.ActualStart.ToShortTimeString(); else text = "";
                    DrawCell(graphics, text, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Finish cell
                column = styles["Finish"];
                if (!this.hiddenColumns.Contains("Finish")) {
                    String text;
                    if (!(placement.Task.Finish == DateTime.MinValue))
                        text = placement.Task.Finish.ToShortDateString() + " " + placement.Task.Finish.ToShortTimeString(); else text = "";
                    DrawCell(graphics, text, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Baseline Finish cell
                column = styles["BaselineFinish"];
                if (!this.hiddenColumns.Contains("BaselineFinish")) {
                    String text;
                    if (!(placement.Task.BaselineFinish == DateTime.MinValue))
                        text = placement.Task.BaselineFinish.ToShortDateString() + " " + placement.Task.BaselineFinish.ToShortTimeString(); else text = "";
                    DrawCell(graphics, text, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Actual Finish cell
                column = styles["ActualFinish"];
                if (!this.hiddenColumns.Contains("ActualFinish")) {
                    String text;
                    if (!(placement.Task.ActualFinish == DateTime.MinValue))
                        text = placement.Task.ActualFinish.ToShortDateString() + " " + placement.Task.ActualFinish.ToShortTimeString(); else text = "";
                    DrawCell(graphics, text, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Duration cell
                column = styles["Duration"];
                if (!this.hiddenColumns.Contains("Duration")) {
                    // Duration, work, resource and cost values go to DrawCell as they are, with no
                    // formatting here.
                    DrawCell(graphics, placement.Task.Duration, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Baseline Duration cell
                column = styles["BaselineDuration"];
                if (!this.hiddenColumns.Contains("BaselineDuration")) {
                    DrawCell(graphics, placement.Task.BaselineDuration, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Actual Duration cell
                column = styles["ActualDuration"];
                if (!this.hiddenColumns.Contains("ActualDuration")) {
                    DrawCell(graphics, placement.Task.ActualDuration, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Remaining Duration cell
                column = styles["RemainingDuration"];
                if (!this.hiddenColumns.Contains("RemainingDuration")) {
                    DrawCell(graphics, placement.Task.RemainingDuration, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Percent Complete cell
                column = styles["PercentComplete"];
                if (!this.hiddenColumns.Contains("PercentComplete")) {
                    DrawCell(graphics, placement.Task.PercentComplete.ToString(), x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Resources cell
                column = styles["Resource"];
                if (!this.hiddenColumns.Contains("Resource")) {
                    DrawCell(graphics, placement.Task.Resource, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Work cell
                column = styles["Work"];
                if (!this.hiddenColumns.Contains("Work")) {
                    DrawCell(graphics, placement.Task.Work, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Baseline Work cell
                column = styles["BaselineWork"];
                if (!this.hiddenColumns.Contains("BaselineWork")) {
                    DrawCell(graphics, placement.Task.BaselineWork, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Actual Work cell
                column = styles["ActualWork"];
                if (!this.hiddenColumns.Contains("ActualWork")) {
                    DrawCell(graphics, placement.Task.ActualWork, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Remaining Work cell
                column = styles["RemainingWork"];
                if (!this.hiddenColumns.Contains("RemainingWork")) {
                    DrawCell(graphics, placement.Task.RemainingWork, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Cost cell
                column = styles["Cost"];
                if (!this.hiddenColumns.Contains("Cost")) {
                    DrawCell(graphics, placement.Task.Cost, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Baseline Cost cell
                column = styles["BaselineCost"];
                if (!this.hiddenColumns.Contains("BaselineCost")) {
                    DrawCell(graphics, placement.Task.BaselineCost, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Fixed Cost cell
                column = styles["FixedCost"];
                if (!this.hiddenColumns.Contains("FixedCost")) {
                    DrawCell(graphics, placement.Task.FixedCost, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Actual Cost cell
                column = styles["ActualCost"];
                if (!this.hiddenColumns.Contains("ActualCost")) {
                    DrawCell(graphics, placement.Task.ActualCost, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Remaining Cost cell
                column = styles["RemainingCost"];
                if (!this.hiddenColumns.Contains("RemainingCost")) {
                    DrawCell(graphics, placement.Task.RemainingCost, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }

                //Draw Task Overtime Cost cell
                column = styles["OvertimeCost"];
                if (!this.hiddenColumns.Contains("OvertimeCost")) {
                    DrawCell(graphics, placement.Task.OvertimeCost, x, y, column.Width, font, brush, rowNumber);
                    x = x + column.Width;
                }
                // Moves to the next line by the layout's data row height, not by the grid's
                // PreferredRowHeight of 19.
                rowNumber = rowNumber + 1;
                y = y + layout.DataRowHeight;
            }
            font.Dispose();
            brush.Dispose();
        }
        // <summary>
        // Draws the headers of the shown columns and records their total width
        // </summary>
        private void DrawColumnHeaders(Graphics graphics, Rectangle bounds) {
            int y = 0;
            Font font = new Font("Arial", 8F);
            SolidBrush brush = new SolidBrush(Color.Black);
            // Draw the column header
            layout.GridSectionWidth = 0;
            int x = 0;
            // for printing the actual columns
            GridColumnStylesCollection styles = this.grid.TableStyles[0].GridColumnStyles;
            DataGridColumnStyle column = null;
            //Draw ID Column Header
            column = styles["ID"];
            if (!this.hiddenColumns.Contains("ID")) {
                // Header texts are written out here rather than read from the column styles, so a
                // change to HeaderText in InitializeColumns does not reach the printout.
                DrawHeaderCell(graphics, "ID", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Name Column Header
            column = styles["Details"];
            if (!this.hiddenColumns.Contains("Details")) {
                DrawHeaderCell(graphics, "Task Name", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Type Column Header
            column = styles["Type"];
            if (!this.hiddenColumns.Contains("Type")) {
                DrawHeaderCell(graphics, "Type", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Start Column Header
            column = styles["Start"];
            if (!this.hiddenColumns.Contains("Start")) {
                DrawHeaderCell(graphics, "Start", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Baseline Start Column Header
            column = styles["BaselineStart"];
            if (!this.hiddenColumns.Contains("BaselineStart")) {
                DrawHeaderCell(graphics, "Baseline Start", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Actual Start Column Header
            column = styles["ActualStart"];
            if (!this.hiddenColumns.Contains("ActualStart")) {
                DrawHeaderCell(graphics, "Actual Start", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Finish Column Header
            column = styles["Finish"];
            if (!this.hiddenColumns.Contains("Finish")) {
                DrawHeaderCell(graphics, "Finish", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Baseline Finish Column Header
            column = styles["BaselineFinish"];
            if (!this.hiddenColumns.Contains("BaselineFinish")) {
                DrawHeaderCell(graphics, "Baseline Finish", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Actual Finish Column Header
            column = styles["ActualFinish"];
            if (!this.hiddenColumns.Contains("ActualFinish")) {
                DrawHeaderCell(graphics, "Actual Finish", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Duration Column Header
            column = styles["Duration"];
            if (!this.hiddenColumns.Contains("Duration")) {
                DrawHeaderCell(graphics, "Duration", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Baseline Duration Column Header
            column = styles["BaselineDuration"];
            if (!this.hiddenColumns.Contains("BaselineDuration")) {
                DrawHeaderCell(graphics, "Baseline Duration", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Actual Duration Column Header
            column = styles["ActualDuration"];
            if (!this.hiddenColumns.Contains("ActualDuration")) {
                DrawHeaderCell(graphics, "Actual Duration", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Remaining Duration Column Header
            column = styles["RemainingDuration"];
            if (!this.hiddenColumns.Contains("RemainingDuration")) {
                DrawHeaderCell(graphics, "Remaining Duration", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Percentage Complete Column Header
            column = styles["PercentComplete"];
            if (!this.hiddenColumns.Contains("PercentComplete")) {
                DrawHeaderCell(graphics, "%", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Resources Column Header
            column = styles["Resource"];
            if (!this.hiddenColumns.Contains("Resource")) {
                DrawHeaderCell(graphics, "Resourced", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Work Column Header
            column = styles["Work"];
            if (!this.hiddenColumns.Contains("Work")) {
                DrawHeaderCell(graphics, "Work", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Baseline Work Column Header
            column = styles["BaselineWork"];
            if (!this.hiddenColumns.Contains("BaselineWork")) {
                DrawHeaderCell(graphics, "Baseline Work", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Actual Work Column Header
            column = styles["ActualWork"];
            if (!this.hiddenColumns.Contains("ActualWork")) {
                DrawHeaderCell(graphics, "Actual Work", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Remaining Work Column Header
            column = styles["RemainingWork"];
            if (!this.hiddenColumns.Contains("RemainingWork")) {
                DrawHeaderCell(graphics, "Remaining Work", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Cost Column Header
            column = styles["Cost"];
            if (!this.hiddenColumns.Contains("Cost")) {
                DrawHeaderCell(graphics, "Cost", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Baseline Cost Column Header
            column = styles["BaselineCost"];
            if (!this.hiddenColumns.Contains("BaselineCost")) {
                DrawHeaderCell(graphics, "Baseline Cost", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Fixed Cost Column Header
            column = styles["FixedCost"];
            if (!this.hiddenColumns.Contains("FixedCost")) {
                DrawHeaderCell(graphics, "Fixed Cost", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Actual Cost Column Header
            column = styles["ActualCost"];
            if (!this.hiddenColumns.Contains("ActualCost")) {
                DrawHeaderCell(graphics, "Actual Cost", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Remaining Cost Column Header
            column = styles["RemainingCost"];
            if (!this.hiddenColumns.Contains("RemainingCost")) {
                DrawHeaderCell(graphics, "Remaining Cost", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            //Draw Task Overtime Cost Column Header
            column = styles["OvertimeCost"];
            if (!this.hiddenColumns.Contains("OvertimeCost")) {
                DrawHeaderCell(graphics, "Overtime Cost", x, y, column.Width, font, brush);
                x = x + column.Width;
            }
            // The sum of the drawn header widths becomes the layout's grid section width. With
            // every column shown at its starting width, this is 20 + 300 + 22 × 65 + 30 = 1780.
            layout.GridSectionWidth = x;
            font.Dispose();
            brush.Dispose();
        }
        /// <summary>
        /// Adds up the widths of every column not hidden, ID included. The order differs from
        /// the drawing order, but the sum is the same. Hidden columns carry width 0 after
        /// ApplyColumnWidths but are skipped here anyway, so the result doesn't depend on it having
        /// run.
        /// </summary>
        public int ComputeTotalWidth() {
            GanttLayout currentLayout = layout;
            int width = 0;
            GridColumnStylesCollection styles = this.grid.TableStyles[0].GridColumnStyles;
            DataGridColumnStyle column = null;
            column = styles["ID"];
            // ID counts here even though ApplyColumnWidths never sets its width, so its
            // contribution is whatever width the ID column currently has, 20 at start.
            if (!this.hiddenColumns.Contains("ID")) width += column.Width;
            column = styles["Details"];
            if (!this.hiddenColumns.Contains("Details")) width += column.Width;
            column = styles["Type"];
            if (!this.hiddenColumns.Contains("Type")) width += column.Width;
            column = styles["Resource"];
            if (!this.hiddenColumns.Contains("Resource")) width += column.Width;
            column = styles["Work"];
            if (!this.hiddenColumns.Contains("Work")) width += column.Width;
            column = styles["BaselineWork"];
            if (!this.hiddenColumns.Contains("BaselineWork")) width += column.Width;
            column = styles["ActualWork"];
            if (!this.hiddenColumns.Contains("ActualWork")) width += column.Width;
            column = styles["RemainingWork"];
            if (!this.hiddenColumns.Contains("RemainingWork")) width += column.Width;
            column = styles["Cost"];
            if (!this.hiddenColumns.Contains("Cost")) width += column.Width;
            column = styles["FixedCost"];
            if (!this.hiddenColumns.Contains("FixedCost")) width += column.Width;
            column = styles["BaselineCost"];
            if (!this.hiddenColumns.Contains("BaselineCost")) width += column.Width;
            column = styles["ActualCost"];
            if (!this.hiddenColumns.Contains("ActualCost")) width += column.Width;
            column = styles["RemainingCost"];
            if (!this.hiddenColumns.Contains("RemainingCost")) width += column.Width;
            column = styles["OvertimeCost"];
            if (!this.hiddenColumns.Contains("OvertimeCost")) width += column.Width;
            column = styles["Start"];
            if (!this.hiddenColumns.Contains("Start")) width += column.Width;
            column = styles["BaselineStart"];
            if (!this.hiddenColumns.Contains("BaselineStart")) width += column.Width;
            column = styles["ActualStart"];
            if (!this.hiddenColumns.Contains("ActualStart")) width += column.Width;
            column = styles["Finish"];
            if (!this.hiddenColumns.Contains("Finish")) width += column.Width;
            column = styles["BaselineFinish"];
            if (!this.hiddenColumns.Contains("BaselineFinish")) width += column.Width;
            column = styles["ActualFinish"];
            if (!this.hiddenColumns.Contains("ActualFinish")) width += column.Width;
            column = styles["Duration"];
            if (!this.hiddenColumns.Contains("Duration")) width += column.Width;
            column = styles["BaselineDuration"];
            if (!this.hiddenColumns.Contains("BaselineDuration")) width += column.Width;
            column = styles["ActualDuration"];
            if (!this.hiddenColumns.Contains("ActualDuration")) width += column.Width;
            column = styles["RemainingDuration"];
            if (!this.hiddenColumns.Contains("RemainingDuration")) width += column.Width;
            column = styles["PercentComplete"];
            if (!this.hiddenColumns.Contains("PercentComplete")) width += column.Width;
            currentLayout.GridSectionWidth = width;
            return width;
        }
        private void DrawHeaderCell(Graphics graphics, string text, int x, int y, int width, Font font, SolidBrush brush) {
            // Draws a single cell of the column header
            int left = x;
            // Header cells span both the caption and day bar heights, the same band DrawTaskRows
            // leaves free above the first row.
            Rectangle cell = new System.Drawing.Rectangle(left, y, width, layout.CaptionHeight + layout.DayBarHeight);
            graphics.FillRectangle(Brushes.Beige, cell);
            graphics.DrawRectangle(System.Drawing.Pens.Black, cell);
            // Text is inset 2 on the left and 3 from the top. The default StringFormat lets a long
            // header text wrap inside the cell, unlike data cells.
            cell.X = cell.X + 2;
            cell.Width = cell.Width - 2;
            cell.Height = cell.Height - 3;
            cell.Y = cell.Y + 3;
            StringFormat format = new StringFormat();
            format.Trimming = StringTrimming.Character;
            graphics.DrawString(text, font, brush, cell, format);
            format.Dispose();
        }
        // <summary>
        // Draws a single cell in the task list
        // </summary>
        private void DrawCell(Graphics graphics, string text, int x, int y, int width, Font font, SolidBrush brush, int rowNumber) {
            int left = x;
            int top = y;
            int cellWidth = width;
            // Height comes from the layout, so every printed row has the same DataRowHeight and
            // lines up with the y steps in DrawTaskRows.
            int height = layout.DataRowHeight;
            Rectangle cell = new Rectangle(left, top, cellWidth, height);
            // The parity of rowNumber picks the fill, odd white and even beige, matching the task
            // name cell.
            if (rowNumber % 2 == 0) graphics.FillRectangle(Brushes.Beige, cell);
            else graphics.FillRectangle(Brushes.White, cell);
            graphics.DrawRectangle(System.Drawing.Pens.Black, cell);
            // Text is inset 2 on the left only. NoWrap with character trimming cuts long text at
            // the right edge instead of adding lines, and the text is centred vertically.
            cell.X = cell.X + 2;
            cell.Width = cell.Width - 2;
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Trimming = StringTrimming.Character;
            format.LineAlignment = StringAlignment.Center;
            graphics.DrawString(text, font, brush, cell, format);
            format.Dispose();
        }
        /// <summary>
        /// Write-only. It must be assigned before PaintPage or ComputeTotalWidth runs, since they
        /// and the draw helpers read the field directly.
        /// </summary>
        public GanttLayout Layout {
            set {
                layout = value;
            }
        }
    }
}
