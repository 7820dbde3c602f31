/*
 * A DataGrid text column whose empty Edit override keeps its cells from being edited.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ProtoTypeGant1
{
  // ReadOnlyTextColumn Class

  public class ReadOnlyTextColumn : DataGridTextBoxColumn
  {
    protected override void Edit(CurrencyManager source,
      int rowNum,
      Rectangle bounds,
      bool readOnly,
      string instantText,
      bool cellIsVisible)
    {


    }
  }

}
