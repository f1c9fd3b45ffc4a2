// Stand-in for the two ObjectListView classes that CodeProject/OLVColumn.cs names in its delegates
// (ObjectListView is not served as a package). Nothing else of them is called.
using System.Windows.Forms;

namespace CodeProject
{
    /// <summary>A row of an object list view.</summary>
    public class OLVListItem : ListViewItem
    {
    }

    /// <summary>A column of an object list view.</summary>
    public class OLVColumn : ColumnHeader
    {
    }
}
