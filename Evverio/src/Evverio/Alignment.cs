/*
 * Declares a four-value alignment enum: Start, Center, End and Justify.
 */
using System.Windows.Forms;
using ProtoTypeGant1;

namespace Evverio
{
    public enum Alignment { Start, Center, End, Justify}
}
