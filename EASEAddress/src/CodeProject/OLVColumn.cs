using System;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CodeProject
{
    /// <summary>
    /// An AspectGetterDelegate is used to extract an aspect from a model object.
    /// It must return an System.Object, which then may, or may not, be converted to a string.
    /// </summary>
    /// <param name="rowObject">The model object for the row</param>
    /// <returns>The extracted aspect for that object</returns>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object",
        Justification = "Renaming this member would be source incompatible")]
    public delegate object AspectGetterDelegate(object rowObject);

    /// <summary>
    /// A AspectPutterDelegate is used to put an edited value back into the given model object.
    /// </summary>
    /// <param name="rowObject">The model object for the row</param>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object",
         Justification = "Renaming this member would be source incompatible")]
    public delegate void AspectPutterDelegate(object rowObject, object newValue);

    /// <summary>
    /// A AspectToStringConverterDelegate is used to convert an aspect to a string representation.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object",
         Justification = "Renaming this member would be source incompatible")]
    public delegate string AspectToStringConverterDelegate(object value);

    /// <summary>
    /// A delegate used to extract a "grouping key" from a model object, 
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object",
         Justification = "Renaming this member would be source incompatible")]
    public delegate object GroupKeyGetterDelegate(object rowObject);

    /// <summary>
    /// A GroupKeyToTitleConverterDelegate is used to make a group title from a group key.
    /// </summary>
    public delegate string GroupKeyToTitleConverterDelegate(object groupKey);

    /// <summary>
    /// An ImageGetter is used to extract an image from aspect. It can return a string or an int, both of which are
    /// treated as indicating the index into the image list. Beware of 1's based indices.
    /// It can also return an Image directly.
    /// or -1 if no image is to be shown.
    /// </summary>
    /// <param name="rowObject">The model object for the row</param>
    /// <returns>The image selector (index or key) or the image itself</returns>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object",
          Justification = "Renaming this member would be source incompatible")]
    public delegate object ImageGetterDelegate(object rowObject);

    /// <summary>
    /// A RenderDelegate is responsible for rendering a particular cell within an ObjectListView listview.
    /// </summary>
    /// <param name="e">The draw event</param>
    /// <param name="g">A Graphics for rendering.</param>
    /// <param name="r">The bounds of the subitem cell</param>
    /// <param name="rowObject">The model object to be displayed</param>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object",
         Justification = "Renaming this member would be source incompatible")]
    public delegate void RenderDelegate(DrawListViewSubItemEventArgs e, Graphics g, Rectangle r, Object rowObject);

    /// <summary>
    /// A RowFormatterDelegate is responsible for taking an OLVListItem and making it look changed.
    /// The most typical use of this is to give an item different colours than it would other wise have.
    /// The formatter can do other things: it can change the item's font, add items to the tooltip,
    /// indent the item, or anything else that occurs to you.
    /// So this be a very powerful delegate, but there is a cost: row formatters are called
    /// <b>a lot</b> while the ListView is being built. Obviously, this can make building 
    /// the ListView slow.
    /// </summary>
    public delegate void RowFormatterDelegate(OLVListItem olvItem);

    /// <summary>
    /// A function that can return the "row object" for the given row index.
    /// For this function to work properly, the ListView must have been built.
    /// </summary>
    public delegate object RowGetterDelegate(int rowIndex);

    /// <summary>
    /// Sides
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object",
         Justification = "Renaming this member would be source incompatible")]
    public enum Sides
    {
        /// <summary>
        /// The four real sides are 0 to 3, clockwise from Left. None is 4, outside that range.
        /// </summary>
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
        None = 4
    }

    /// <summary>
    /// Receives the column to sort by and the order. SortOrder also has a None member.
    /// </summary>
    public delegate void SortDelegate(OLVColumn column, SortOrder order);

}
