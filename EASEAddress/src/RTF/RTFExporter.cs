/*
 * Builds an RTF report for a Project through the RTF.Rcg* calls, in two phases. First it writes
 * bitmaps to disk as temporary .bmp files named from Filename: one overview image when there are
 * rooms, and a plan image and a distribution image for each room. Then it opens a document handle,
 * writes the page header, the footer, a project summary and one section per room, saves the
 * document to Filename and deletes the temporary files. Every writer receives the integer handle
 * from RcgNewDoc and builds tables row by row: begin the row, declare each cell's width and
 * shading, then fill the cells in the same order. The Cancel flag is checked between image saves
 * and before each room. When it is set, the temporary files are removed and nothing is saved.
 */
namespace EASE.Address.RTF
{
    using EASE.Address.Objects;
    using EASE.Address.SB;
    using ALSAZO.SignalProc;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;

    /// <summary>
    /// Used by setting Filename and Project and then calling CreatePrintVersion. The fields
    /// cancelled, tempFiles, roomBitmaps and overviewSize carry state from the image phase into the
    /// writing phase of that call.
    /// </summary>
    internal class RTFExporter : IExporter
    {
        /// <summary>
        /// Base path of the export. The RTF is saved to exactly this path, and each temporary image
        /// path is this string plus a suffix such as ".Overview.bmp" or ".Room_0.bmp".
        /// </summary>
        private string filename;
        private Project project;
        /// <summary>
        /// Each image path is recorded here only after Bitmap.Save has returned for it, so
        /// DeleteTempFiles removes files that were actually written.
        /// </summary>
        private List<string> tempFiles;
        /// <summary>
        /// Plan bitmaps kept in memory and index-aligned with Project.Rooms, because SaveRoomImage
        /// appends them in room order. WriteRoom reads only their Width and Height. They are
        /// disposed and cleared in DeleteTempFiles.
        /// </summary>
        private List<Bitmap> roomBitmaps;
        /// <summary>
        /// Set only by the Cancel setter. Nothing in the class clears it, so it stays true for the
        /// rest of this instance's life once set.
        /// </summary>
        private bool cancelled;
        /// <summary>
        /// Filled by SaveOverviewImage. It stays Size.Empty when the project has no rooms, and
        /// WriteProjectSummary only divides by its larger side when rooms exist.
        /// </summary>
        private Size overviewSize = Size.Empty;
        /// <summary>
        /// Passed to every Get*Bitmap call as the resolution argument for the overview, plan and
        /// distribution images.
        /// </summary>
        private int imageResolution = 1000;
        private int imageQuality = 100;
        /// <summary>
        /// Width of the grey label column in every table, in the same units as RTF.PageTextWidth.
        /// Most rows give the value cell the rest, RTF.PageTextWidth - labelColumnWidth, so each
        /// such row spans the full text width.
        /// </summary>
        private int labelColumnWidth = 2827;
        /// <summary>
        /// Font size for the label and value text of the property rows. Many sub-label and table
        /// cells pass a literal 10 instead, so changing this field does not change them.
        /// </summary>
        private int fontSize = 10;

        /// <summary>
        /// Filename starts as an empty string and Project as null. Project must be assigned before
        /// CreatePrintVersion is called, because every method that writes the report dereferences
        /// it.
        /// </summary>
        public RTFExporter()
        {
            Filename = "";
            this.Project = null;
            this.tempFiles = new List<string>();
            this.roomBitmaps = new List<Bitmap>();
        }

        /// <summary>
        /// Failures are swallowed, so cleanup never throws. If one deletion fails, the rest of the
        /// files are not attempted and the list is kept. The room bitmaps are released first.
        /// </summary>
        private void DeleteTempFiles()
        {
            // Disposing the bitmaps before the file loop means they are released even when a
            // deletion throws. After this, WriteRoom cannot run again until SaveRoomImage has
            // refilled the list for every room.
            this.roomBitmaps.ForEach(b => b.Dispose());
            this.roomBitmaps.Clear();
            try
            {
                for (int i = 0; i < this.tempFiles.Count; i++)
                {
                    string path = this.tempFiles[i];
                    // Paths are taken in the order they were added: the overview first, then the
                    // plan and distribution images of each room in turn.
                    System.IO.File.Delete(path);
                }
                this.tempFiles.Clear();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the section for one room. It adds a page break or blank lines, a title, the plan
        /// picture and the distribution picture, then the property rows and the optional ceiling
        /// grid block. These are followed by the loudspeaker counts, the corner table and the
        /// loudspeaker table. newPage comes from CreatePrintVersion and is true for every room
        /// exactly when the project has more than one room.
        /// </summary>
        private void WriteRoom(int doc, int roomIndex, bool newPage)
        {
            Room room = this.Project.Rooms[roomIndex];
            // With two or more rooms each section starts on a new page, including the first, which
            // then starts on the page after the summary. With a single room no break is inserted.
            if (newPage)
            {
                RTF.RcgInsertBreak(doc, RTF.BreakPage);
            }
            else
            {
                // In the single-room case the section follows the summary on the same page, after
                // two centred blank lines in the heading font.
                RTF.RcgTextFont(doc, "Arial", 14, 0, 1);
                RTF.RcgParaFlags(doc, RTF.ParaCenter);
                RTF.RcgInsertText(doc, Environment.NewLine + Environment.NewLine);
            }
            RTF.RcgTextFont(doc, "Arial", 14, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgParaFlags(doc, RTF.ParaCenter);
            // The heading is Strings.dt, a colon and the room name, followed by two line breaks
            // before the picture.
            RTF.RcgInsertText(doc, string.Format("{0}: {1}", Strings.dt, room.Name) + Environment.NewLine + Environment.NewLine);
            RTF.RcgParaFlags(doc, RTF.ParaCenter);
            // The room image is scaled so that its longer side equals RTF.PageTextWidth and the aspect ratio
            // is kept; for example a 2000 x 1000 bitmap gives a width of RTF.PageTextWidth and a height of
            // RTF.PageTextWidth / 2. This reads roomBitmaps[roomIndex], so SaveRoomImage must have run for
            // every room, in order, before WriteRoom is called.
            int width = (RTF.PageTextWidth * this.roomBitmaps[roomIndex].Width) / Math.Max(this.roomBitmaps[roomIndex].Width, this.roomBitmaps[roomIndex].Height);
            int height = (RTF.PageTextWidth * this.roomBitmaps[roomIndex].Height) / Math.Max(this.roomBitmaps[roomIndex].Width, this.roomBitmaps[roomIndex].Height);
            // This path must match the one SaveRoomImage built for the same roomIndex. The file is
            // still on disk here because DeleteTempFiles runs only after RcgSaveFile in
            // CreatePrintVersion.
            string filename = this.Filename + string.Format(".Room_{0}.bmp", roomIndex);
            RTF.RcgInsertPictFile(doc, filename, width, height, 0);
            RTF.RcgInsertText(doc, Environment.NewLine + Environment.NewLine);
            // The distribution picture always gets the full text width and a third of it as
            // height, whatever its bitmap's size. For example, a width of 9000 gives a height of
            // 3000 (integer division). The distribution bitmap is disposed right after saving, so
            // its real size is not available here.
            width = RTF.PageTextWidth;
            height = RTF.PageTextWidth / 3;
            filename = this.Filename + string.Format(".Distribution_{0}.bmp", roomIndex);
            RTF.RcgInsertPictFile(doc, filename, width, height, 0);
            RTF.RcgInsertText(doc, Environment.NewLine + Environment.NewLine);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            // Each two-column property row declares a grey label cell of labelColumnWidth and a
            // white value cell with the remaining width. It then fills the cells with one
            // Begin/EndCellText pair each, in the order they were declared.
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.em + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            // Text properties are reset after the bold label cell, so the value cell starts from
            // defaults before its own plain font is set.
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, room.Name);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.du + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            // Height2 is shown under Strings.du and Height1 in the next row under Strings.al. Both
            // are converted with UnitHelper.ConvertM2X, printed with two decimals and followed by
            // UnitHelper.LengthTag.
            RTF.RcgInsertText(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.Height2), UnitHelper.LengthTag));
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.al + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.Height1), UnitHelper.LengthTag));
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.ep + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            // The network voltage is printed from its Text property as it is, with no unit
            // conversion.
            RTF.RcgInsertText(doc, room.NetworkVoltage.Text);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            // A value of VoltageShortfall at or below 1 skips this row. Above 1 it is shown as a negative
            // level: for example VoltageShortfall = 2 gives -20 * log10(2) = -6.0. The row is still left out
            // when that level rounds to 0.0 at one decimal place.
            if (room.VoltageShortfall > 1.0)
            {
                double shortfallLevel = -20.0 * Math.Log10(room.VoltageShortfall);
                // Rounding to one decimal leaves out tiny shortfalls. For example,
                // VoltageShortfall = 1.005 gives -20 * log10(1.005) ≈ -0.043. That rounds to -0.0,
                // which compares equal to 0.0, so no row is written.
                if (Math.Round(shortfallLevel, 1) != 0.0)
                {
                    RTF.RcgParaFlags(doc, RTF.ParaLeft);
                    RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
                    RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                    RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                    RTF.RcgBeginCellText(doc);
                    RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
                    RTF.RcgTextColor(doc, 0, 0);
                    RTF.RcgInsertText(doc, Strings.dz + ":");
                    RTF.RcgEndCellText(doc);
                    RTF.RcgBeginCellText(doc);
                    RTF.RcgResetTextProp(doc);
                    RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
                    RTF.RcgTextColor(doc, 0, 0);
                    // VoltageShortfallIndex is shown one-based.
                    RTF.RcgInsertText(doc, string.Format(Strings.gj, room.VoltageShortfallIndex + 1, shortfallLevel));
                    RTF.RcgEndCellText(doc);
                    RTF.RcgEndTableRow(doc);
                }
            }
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.er + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            // The total from GetTotalPower(false) is printed with no decimals and a literal "W",
            // so 1234.6 appears as "1235W".
            RTF.RcgInsertText(doc, string.Format("{0:F0}W", room.GetTotalPower(false)));
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            // A third of the width right of the label column, by integer division. If that width
            // were 6001, each third would be 2000. The corner table uses three such cells, so up
            // to two units of the row width stay unused there.
            int valueColumnWidth = (RTF.PageTextWidth - this.labelColumnWidth) / 3;
            // When the grid is enabled, five rows are written, for dX, dY, OffsetX, OffsetY and
            // Angle. Each row has three cells: the merged label, a right-aligned sub-label and the
            // value.
            if (room.CeilingGrid.Enabled)
            {
                RTF.RcgParaFlags(doc, RTF.ParaLeft);
                RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
                // Only the first row of this block passes RTF.CellMergeFirst for the label cell, and the rows
                // that follow pass RTF.CellMerged with an empty label, so the label cells are treated as
                // one group across dX, dY and the following rows.
                RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.CellMergeFirst);
                RTF.RcgNextCellInfo(doc, valueColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                // The value cell takes whatever remains after the label and sub-label columns, so
                // each grid row still totals RTF.PageTextWidth.
                RTF.RcgNextCellInfo(doc, (RTF.PageTextWidth - this.labelColumnWidth) - valueColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgInsertText(doc, Strings.ef + ":");
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", 10, RTF.TextBold, 1);
                RTF.RcgTextColor(doc, 0, 0);
                // Sub-labels in this block are right-aligned, and the paragraph flag is set back
                // to ParaLeft before each value cell's text is inserted.
                RTF.RcgParaFlags(doc, RTF.ParaRight);
                RTF.RcgInsertText(doc, "dX:");
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgResetTextProp(doc);
                RTF.RcgTextFont(doc, "Arial", 10, 0, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgParaFlags(doc, RTF.ParaLeft);
                RTF.RcgInsertText(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.CeilingGrid.XInterval), UnitHelper.LengthTag));
                RTF.RcgEndCellText(doc);
                RTF.RcgEndTableRow(doc);
                RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.CellMerged);
                RTF.RcgNextCellInfo(doc, valueColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, (RTF.PageTextWidth - this.labelColumnWidth) - valueColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
                RTF.RcgTextColor(doc, 0, 0);
                // Rows after the first insert an empty string into their merged label cell, so the
                // cell count still matches the three declared cells.
                RTF.RcgInsertText(doc, "");
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", 10, RTF.TextBold, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgParaFlags(doc, RTF.ParaRight);
                RTF.RcgInsertText(doc, "dY:");
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgResetTextProp(doc);
                RTF.RcgTextFont(doc, "Arial", 10, 0, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgParaFlags(doc, RTF.ParaLeft);
                RTF.RcgInsertText(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.CeilingGrid.YInterval), UnitHelper.LengthTag));
                RTF.RcgEndCellText(doc);
                RTF.RcgEndTableRow(doc);
                RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.CellMerged);
                RTF.RcgNextCellInfo(doc, valueColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, (RTF.PageTextWidth - this.labelColumnWidth) - valueColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgInsertText(doc, "");
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", 10, RTF.TextBold, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgParaFlags(doc, RTF.ParaRight);
                RTF.RcgInsertText(doc, Strings.gp + ":");
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgResetTextProp(doc);
                RTF.RcgTextFont(doc, "Arial", 10, 0, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgParaFlags(doc, RTF.ParaLeft);
                RTF.RcgInsertText(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.CeilingGrid.OffsetX), UnitHelper.LengthTag));
                RTF.RcgEndCellText(doc);
                RTF.RcgEndTableRow(doc);
                RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.CellMerged);
                RTF.RcgNextCellInfo(doc, valueColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, (RTF.PageTextWidth - this.labelColumnWidth) - valueColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgInsertText(doc, "");
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", 10, RTF.TextBold, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgParaFlags(doc, RTF.ParaRight);
                RTF.RcgInsertText(doc, Strings.gq + ":");
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgResetTextProp(doc);
                RTF.RcgTextFont(doc, "Arial", 10, 0, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgParaFlags(doc, RTF.ParaLeft);
                RTF.RcgInsertText(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.CeilingGrid.OffsetY), UnitHelper.LengthTag));
                RTF.RcgEndCellText(doc);
                RTF.RcgEndTableRow(doc);
                RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.CellMerged);
                RTF.RcgNextCellInfo(doc, valueColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, (RTF.PageTextWidth - this.labelColumnWidth) - valueColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgInsertText(doc, "");
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", 10, RTF.TextBold, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgParaFlags(doc, RTF.ParaRight);
                RTF.RcgInsertText(doc, Strings.dy + ":");
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgResetTextProp(doc);
                RTF.RcgTextFont(doc, "Arial", 10, 0, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgParaFlags(doc, RTF.ParaLeft);
                // The angle is printed with one decimal and a degree sign. It is not passed
                // through UnitHelper, unlike the lengths above.
                RTF.RcgInsertText(doc, string.Format("{0:F1}°", room.CeilingGrid.Angle));
                RTF.RcgEndCellText(doc);
                RTF.RcgEndTableRow(doc);
            }
            // The same counts table is used for the whole project in WriteProjectSummary. Here it
            // is filled from this room's own LoudspeakerCounts.
            this.WriteLoudspeakerCounts(doc, room.LoudspeakerCounts);
            // A single full-width white row with an empty cell separates the counts table from the
            // corner table. The same spacer is repeated before the loudspeaker table.
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            // The header rows of the corner table and the loudspeaker table pass 1 as the fourth
            // argument of RcgBeginTableRow, while their data rows pass 0.
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 1, 0);
            // The label cell starts a merged group here, and every corner row below continues it
            // with RTF.CellMerged. The Strings.ev label therefore spans the header and all corner
            // rows.
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.CellMergeFirst);
            RTF.RcgNextCellInfo(doc, valueColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, valueColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, valueColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.ev + ":");
            RTF.RcgEndCellText(doc);
            // ParaRight is set before the first numeric header cell opens, so the number, X and Y
            // headers are right-aligned to line up with the values below.
            RTF.RcgParaFlags(doc, RTF.ParaRight);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", 10, RTF.TextBold, 1);
            RTF.RcgInsertText(doc, Strings.da);
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgInsertText(doc, string.Format("X [{0}]", UnitHelper.LengthTag));
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgInsertText(doc, string.Format("Y [{0}]", UnitHelper.LengthTag));
            RTF.RcgEndCellText(doc);
            // Paragraph properties are reset at the end of each row of this table, and each data
            // row sets ParaRight again before its number cell.
            RTF.RcgResetParaProp(doc);
            RTF.RcgEndTableRow(doc);
            // One row per corner of the floor polygon.
            for (int i = 0; i < room.GetBoundaryPolygon().Length; i++)
            {
                RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.CellMerged);
                RTF.RcgNextCellInfo(doc, valueColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, valueColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, valueColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", 10, 0, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgInsertText(doc, "");
                RTF.RcgEndCellText(doc);
                RTF.RcgParaFlags(doc, RTF.ParaRight);
                RTF.RcgBeginCellText(doc);
                // Corner numbers are one-based: i = 0 prints "1". Each coordinate is converted
                // with ConvertM2X and printed with two decimals.
                RTF.RcgInsertText(doc, string.Format("{0}", i + 1));
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgInsertText(doc, string.Format("{0:F2}", UnitHelper.ConvertM2X(room.GetBoundaryPolygon()[i].X)));
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgInsertText(doc, string.Format("{0:F2}", UnitHelper.ConvertM2X(room.GetBoundaryPolygon()[i].Y)));
                RTF.RcgEndCellText(doc);
                RTF.RcgResetParaProp(doc);
                RTF.RcgEndTableRow(doc);
            }
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            // Header row of the loudspeaker table, with six cells: the merged label, number, type,
            // X, Y and a last column whose meaning depends on the network voltage.
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 1, 0);
            // These are fixed cell widths for the X, Y and last columns, and for the first data
            // column. The remaining width goes to the second column, which is RTF.PageTextWidth -
            // labelColumnWidth - lastColumnWidth - numberColumnWidth - 2 * coordinateColumnWidth.
            // If RTF.PageTextWidth is not wide enough, this can become zero or negative.
            int coordinateColumnWidth = (int)Math.Round(1.3 * RTF.TwipsPerCentimeter);
            int numberColumnWidth = (int)Math.Round(0.8 * RTF.TwipsPerCentimeter);
            int lastColumnWidth = 4 * RTF.TwipsPerCentimeter;
            // As in the corner table, the label cell starts a merged group that every loudspeaker
            // row continues with RTF.CellMerged.
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.CellMergeFirst);
            RTF.RcgNextCellInfo(doc, numberColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, ((RTF.PageTextWidth - this.labelColumnWidth) - lastColumnWidth) - numberColumnWidth - (2 * coordinateColumnWidth), 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, coordinateColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, coordinateColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, lastColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.co + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgParaFlags(doc, RTF.ParaRight);
            // In this header the font is set once before the number cell opens, and that bold
            // 10-point font is used for the remaining header cells.
            RTF.RcgTextFont(doc, "Arial", 10, RTF.TextBold, 1);
            RTF.RcgBeginCellText(doc);
            RTF.RcgInsertText(doc, Strings.da);
            RTF.RcgEndCellText(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginCellText(doc);
            // The type column header is left-aligned, matching the left-aligned type names in the
            // rows below. The columns on either side are right-aligned.
            RTF.RcgInsertText(doc, Strings.gf);
            RTF.RcgEndCellText(doc);
            RTF.RcgParaFlags(doc, RTF.ParaRight);
            RTF.RcgBeginCellText(doc);
            RTF.RcgInsertText(doc, string.Format("X [{0}]", UnitHelper.LengthTag));
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgInsertText(doc, string.Format("Y [{0}]", UnitHelper.LengthTag));
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            // The header of the last column and the value in each row both depend on NetworkVoltage.Volts > 0, so
            // these two places have to change together.
            if (room.NetworkVoltage.Volts > 0.0)
            {
                RTF.RcgInsertText(doc, Strings.ey);
            }
            else
            {
                RTF.RcgInsertText(doc, Strings.cc);
            }
            RTF.RcgEndCellText(doc);
            RTF.RcgResetParaProp(doc);
            RTF.RcgEndTableRow(doc);
            // One row per entry of room.Loudspeakers, in list order. With no loudspeakers, only
            // the header row is written.
            for (int j = 0; j < room.Loudspeakers.Count; j++)
            {
                Loudspeaker loudspeaker = room.Loudspeakers[j];
                // Rows alternate between white and light grey. For example, j = 0 and j = 2 are
                // 0xffffff, and j = 1 is 0xf8f8f8.
                int rowColor = (j % 2) == 0 ? 0xffffff : 0xf8f8f8;
                RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.CellMerged);
                RTF.RcgNextCellInfo(doc, numberColumnWidth, 0, 0, rowColor, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, ((RTF.PageTextWidth - this.labelColumnWidth) - lastColumnWidth) - numberColumnWidth - (2 * coordinateColumnWidth), 0, 0, rowColor, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, coordinateColumnWidth, 0, 0, rowColor, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, coordinateColumnWidth, 0, 0, rowColor, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, lastColumnWidth, 0, 0, rowColor, 0, 0, 0, 0, 0);
                RTF.RcgBeginCellText(doc);
                RTF.RcgTextFont(doc, "Arial", 10, 0, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgInsertText(doc, "");
                RTF.RcgEndCellText(doc);
                RTF.RcgParaFlags(doc, RTF.ParaRight);
                RTF.RcgBeginCellText(doc);
                // The number column is one-based. The type column shows Type.ToString()
                // left-aligned, and the X and Y columns show the converted position with two
                // decimals.
                RTF.RcgInsertText(doc, string.Format("{0}", j + 1));
                RTF.RcgEndCellText(doc);
                RTF.RcgParaFlags(doc, RTF.ParaLeft);
                RTF.RcgBeginCellText(doc);
                RTF.RcgInsertText(doc, loudspeaker.Type.ToString());
                RTF.RcgEndCellText(doc);
                RTF.RcgParaFlags(doc, RTF.ParaRight);
                RTF.RcgBeginCellText(doc);
                RTF.RcgInsertText(doc, string.Format("{0:F2}", UnitHelper.ConvertM2X(loudspeaker.X)));
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgInsertText(doc, string.Format("{0:F2}", UnitHelper.ConvertM2X(loudspeaker.Y)));
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                // When Muted is set, the row shows the Strings.cx text instead of a value, whichever
                // mode NetworkVoltage.Volts selects.
                if (loudspeaker.Muted)
                {
                    RTF.RcgInsertText(doc, Strings.cx);
                }
                else if (room.NetworkVoltage.Volts > 0.0)
                {
                    // With a positive network voltage the last column shows the tap description.
                    // Otherwise it shows Gain with one decimal, matching the header chosen above.
                    RTF.RcgInsertText(doc, string.Format("{0}", loudspeaker.TapDescription()));
                }
                else
                {
                    RTF.RcgInsertText(doc, string.Format("{0:F1}", loudspeaker.Gain));
                }
                RTF.RcgEndCellText(doc);
                RTF.RcgResetParaProp(doc);
                RTF.RcgEndTableRow(doc);
            }
            // Two line breaks close the room section. The next section is then preceded by its own
            // page break, because newPage is true whenever there is more than one room.
            RTF.RcgInsertText(doc, Environment.NewLine + Environment.NewLine);
        }

        /// <summary>
        /// Renders the project overview, saves it as Filename + ".Overview.bmp" and keeps only its
        /// pixel size. WriteProjectSummary later inserts the picture by file name and scales it
        /// with overviewSize.
        /// </summary>
        private void SaveOverviewImage()
        {
            Bitmap bitmap = this.Project.GetOverviewBitmap(this.imageResolution);
            bitmap.Save(this.Filename + ".Overview.bmp", ImageFormat.Bmp);
            // The path is recorded only after Save has returned, so an image that failed to save
            // is never passed to File.Delete.
            this.tempFiles.Add(this.Filename + ".Overview.bmp");
            this.overviewSize = new Size(bitmap.Width, bitmap.Height);
            // The bitmap can be disposed right away because only its Width and Height are needed
            // later, and those were copied into overviewSize first.
            bitmap.Dispose();
        }

        /// <summary>
        /// Renders the plan of one room and saves it under the ".Room_{index}.bmp" name that
        /// WriteRoom builds for the same index. The bitmap is not disposed here: roomBitmaps takes
        /// it over, WriteRoom reads its size, and DeleteTempFiles disposes it.
        /// </summary>
        private void SaveRoomImage(int roomIndex)
        {
            Bitmap bitmap = this.Project.Rooms[roomIndex].GetPlanBitmap(this.imageResolution);
            string filename = this.Filename + string.Format(".Room_{0}.bmp", roomIndex);
            bitmap.Save(filename, ImageFormat.Bmp);
            this.tempFiles.Add(filename);
            // Calls run for rooms 0, 1, 2 and so on in order, so the position in roomBitmaps
            // equals roomIndex. Skipping or reordering a call would give WriteRoom the wrong
            // aspect ratio.
            this.roomBitmaps.Add(bitmap);
        }

        /// <summary>
        /// Renders the distribution image of one room and saves it under the
        /// ".Distribution_{index}.bmp" name that WriteRoom builds. The bitmap is disposed at once
        /// because WriteRoom inserts this picture at a fixed size.
        /// </summary>
        private void SaveDistributionImage(int roomIndex)
        {
            Bitmap bitmap = this.Project.Rooms[roomIndex].GetDistributionBitmap(this.imageResolution);
            string filename = this.Filename + string.Format(".Distribution_{0}.bmp", roomIndex);
            bitmap.Save(filename, ImageFormat.Bmp);
            this.tempFiles.Add(filename);
            bitmap.Dispose();
        }

        /// <summary>
        /// Writes a three-column table: a header row with the Strings.ew label, a centred
        /// Strings.dx heading and a Strings.ex heading. It then writes one row per entry with the
        /// count centred and the type name beside it. The label cell is merged down all rows. With
        /// an empty list, only the header row appears.
        /// </summary>
        private void WriteLoudspeakerCounts(int doc, List<LoudspeakerCount> counts)
        {
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.CellMergeFirst);
            // The count column is half the label width. For example, a label width of 2827 gives
            // 1413 by integer division.
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth / 2, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            // Together the three cells fill RTF.PageTextWidth: labelColumnWidth + labelColumnWidth/2 +
            // (RTF.PageTextWidth - 3*labelColumnWidth/2).
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - ((3 * this.labelColumnWidth) / 2), 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.ew + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", 10, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgParaFlags(doc, RTF.ParaCenter);
            RTF.RcgInsertText(doc, Strings.dx);
            RTF.RcgEndCellText(doc);
            RTF.RcgResetParaProp(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", 10, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.ex);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            for (int i = 0; i < counts.Count; i++)
            {
                RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.CellMerged);
                // Shading alternates between white for even i and 0xf0f0f0 for odd i, a different
                // grey from the loudspeaker table's 0xf8f8f8.
                RTF.RcgNextCellInfo(doc, this.labelColumnWidth / 2, 0, 0, (0 == (i % 2)) ? 0xffffff : 0xf0f0f0, 0, 0, 0, 0, 0);
                RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - ((3 * this.labelColumnWidth) / 2), 0, 0, (0 == (i % 2)) ? 0xffffff : 0xf0f0f0, 0, 0, 0, 0, 0);
                // The merged label cell still gets an empty Begin/EndCellText pair, so each row
                // fills all three declared cells.
                RTF.RcgBeginCellText(doc);
                RTF.RcgEndCellText(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgResetTextProp(doc);
                RTF.RcgParaFlags(doc, RTF.ParaCenter);
                RTF.RcgTextFont(doc, "Arial", 10, 0, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgInsertText(doc, counts[i].Count.ToString());
                RTF.RcgEndCellText(doc);
                RTF.RcgResetParaProp(doc);
                RTF.RcgBeginCellText(doc);
                RTF.RcgResetTextProp(doc);
                RTF.RcgTextFont(doc, "Arial", 10, 0, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgInsertText(doc, counts[i].TypeName);
                RTF.RcgEndCellText(doc);
                RTF.RcgEndTableRow(doc);
            }
        }

        /// <summary>
        /// Writes the page header as a one-row table of two half-width cells. The left cell holds
        /// the application name and a Strings.eg line filled with the current date and time at
        /// export. The right cell holds the project title, right-aligned.
        /// </summary>
        private void WriteHeader(int doc)
        {
            RTF.RcgBeginHdrFtr(doc, RTF.HdrFtrHeader);
            RTF.RcgTextFont(doc, "Arial", 8, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            // The header cells pass 1 in the eighth position of RcgNextCellInfo, while the footer
            // cells pass 1 in the seventh position.
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth / 2, 0, 0, 0xffffff, 0, 0, 0, 1, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth / 2, 0, 0, 0xffffff, 0, 0, 0, 1, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", 8, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, EASEAddress.ApplicationName + Environment.NewLine + string.Format(Strings.eg, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString()));
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", 8, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgParaFlags(doc, RTF.ParaRight);
            RTF.RcgInsertText(doc, this.Project.Title);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgEndHdrFtr(doc);
        }

        /// <summary>
        /// Writes the page footer as a one-row table. The left cell holds the full Filename string,
        /// and the right cell holds the page number between dashes, e.g. "- 3 -" on the third page.
        /// </summary>
        private void WriteFooter(int doc)
        {
            RTF.RcgBeginHdrFtr(doc, RTF.HdrFtrFooter);
            RTF.RcgTextFont(doc, "Arial", 8, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            // The right-hand cell has a fixed width, and the left-hand cell gets whatever is left
            // of RTF.PageTextWidth.
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - 0x6a5, 0, 0, 0xffffff, 0, 0, 1, 0, 0);
            RTF.RcgNextCellInfo(doc, 0x6a5, 0, 0, 0xffffff, 0, 0, 1, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", 8, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, this.Filename);
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", 8, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgParaFlags(doc, RTF.ParaRight);
            RTF.RcgInsertText(doc, " - ");
            // A page field rather than fixed text, so each page shows its own number.
            RTF.RcgInsertPageField(doc, RTF.PageFieldNumber);
            RTF.RcgInsertText(doc, " - ");
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgEndHdrFtr(doc);
        }

        /// <summary>
        /// Writes the opening section: a centred Strings.et heading, then two-column rows for
        /// title, author, company, notes, temperature, humidity, air pressure, mapping settings,
        /// input signal type and spectrum definition. These are followed by the project-wide
        /// loudspeaker counts and, when there are rooms, the overview picture. The mapping, input
        /// and spectrum values come from EASEAddress.Settings rather than from Project.
        /// </summary>
        private void WriteProjectSummary(int doc)
        {
            // CreatePrintVersion calls RcgInitSect, WriteHeader and WriteFooter before this, so
            // the body text begins only after the header and footer are defined.
            RTF.RcgBeginSectText(doc);
            RTF.RcgTextFont(doc, "Arial", 14, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgParaFlags(doc, RTF.ParaCenter);
            RTF.RcgInsertText(doc, Strings.et + Environment.NewLine + Environment.NewLine);
            // Sets the label width again, to the same value as the field initializer. Every later
            // table in this document, including those in WriteRoom, uses it.
            this.labelColumnWidth = 2827;
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.eu + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, this.Project.Title);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.ea + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, this.Project.Author);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.eb + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, this.Project.AuthorsCompany);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.eq + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            // This reads the field directly rather than going through Project; when Notes is empty,
            // only the formatted line is written, with no leading blank line.
            if (this.project.Notes != "")
            {
                RTF.RcgInsertText(doc, this.Project.Notes + Environment.NewLine + string.Format(Strings.dj, EASEAddress.NameAndVersion));
            }
            else
            {
                RTF.RcgInsertText(doc, string.Format(Strings.dj, EASEAddress.NameAndVersion));
            }
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.fo + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            // The stored temperature goes through TemperatureFromInternal, is printed with one
            // decimal and has UnitHelper.TemperatureUnit appended with no space.
            RTF.RcgInsertText(doc, string.Format("{0:F1}{1}", UnitHelper.TemperatureFromInternal(this.Project.Temperature), UnitHelper.TemperatureUnit));
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.es + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            // Array.IndexOf uses exact float equality and returns -1 when HumidityFactor is not in
            // HumidityFactors. Math.Max turns that into 0, so an unmatched factor shows the first
            // entry of HumidityUnits. A factor at position 2 shows HumidityUnits[2].
            RTF.RcgInsertText(doc, UnitHelper.HumidityUnits[Math.Max(0, Array.IndexOf<float>(UnitHelper.HumidityFactors, this.Project.HumidityFactor))]);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.eh + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            // Same lookup as the humidity row: AirPressureFactor is matched in AirPressureFactors,
            // and an unmatched value falls back to the first entry of AirPressureUnits.
            RTF.RcgInsertText(doc, UnitHelper.AirPressureUnits[Math.Max(0, Array.IndexOf<float>(UnitHelper.AirPressureFactors, this.Project.AirPressureFactor))]);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.eo + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            string mappingText = "";
            // The band label comes from the band index of Settings.MappingFrequency on the current
            // frequency view scale. It is computed for every averaging mode, even though mode 3
            // does not use it.
            string bandLabel = ((LogSpectrumResolution)EASEAddress.FrequencyViewScale).GetFrequencyISOLabel(EASEAddress.FrequencyViewScale.GetBandIndex(EASEAddress.Settings.MappingFrequency), true);
            // Modes 0 to 2 start the text with the band label, and modes 1 and 2 add Strings.db or
            // Strings.fx in parentheses. Mode 3 uses Strings.h alone. Any other value leaves
            // mappingText empty, so the final text starts with ", ".
            switch (EASEAddress.Settings.MappingAveraging)
            {
                case 0:
                    mappingText = mappingText + string.Format("{0}", bandLabel);
                    break;

                case 1:
                    mappingText = mappingText + string.Format("{0} ({1})", bandLabel, Strings.db);
                    break;

                case 2:
                    mappingText = mappingText + string.Format("{0} ({1})", bandLabel, Strings.fx);
                    break;

                case 3:
                    mappingText = mappingText + Strings.h;
                    break;
            }
            // A weighting part is always appended: Strings.e when A-weighting is on, Strings.go
            // otherwise. With mode 0 this gives "label, " followed by the weighting text.
            mappingText = mappingText + (EASEAddress.Settings.MappingAWeighted ? (", " + Strings.e) : (", " + Strings.go));
            if (EASEAddress.Settings.MappingIsRelative)
            {
                // In relative mode the target is added with no decimals. For example,
                // MappingRelativeTarget = 6 adds ", " + Strings.ds + ": ±6dB".
                mappingText = mappingText + string.Format(", {0}: ±{1:F0}dB", Strings.ds, EASEAddress.Settings.MappingRelativeTarget);
            }
            RTF.RcgInsertText(doc, mappingText);
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.ei + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            // InputSignalType 1 shows Strings.ej and 0 shows Strings.el. Every other value falls
            // through to Strings.ek.
            if (EASEAddress.Settings.InputSignalType == 1)
            {
                RTF.RcgInsertText(doc, Strings.ej);
            }
            else if (EASEAddress.Settings.InputSignalType == 0)
            {
                RTF.RcgInsertText(doc, Strings.el);
            }
            else
            {
                RTF.RcgInsertText(doc, Strings.ek);
            }
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            RTF.RcgParaFlags(doc, RTF.ParaLeft);
            RTF.RcgBeginTableRow(doc, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.RcgNextCellInfo(doc, RTF.PageTextWidth - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.RcgBeginCellText(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, RTF.TextBold, 1);
            RTF.RcgTextColor(doc, 0, 0);
            RTF.RcgInsertText(doc, Strings.ec + ":");
            RTF.RcgEndCellText(doc);
            RTF.RcgBeginCellText(doc);
            RTF.RcgResetTextProp(doc);
            RTF.RcgTextFont(doc, "Arial", this.fontSize, 0, 1);
            RTF.RcgTextColor(doc, 0, 0);
            // Only CalcSpectrumDefinition == 1 selects Strings.ee. Every other value shows
            // Strings.ed.
            if (EASEAddress.Settings.CalcSpectrumDefinition == 1)
            {
                RTF.RcgInsertText(doc, Strings.ee);
            }
            else
            {
                RTF.RcgInsertText(doc, Strings.ed);
            }
            RTF.RcgEndCellText(doc);
            RTF.RcgEndTableRow(doc);
            // The same table layout as in each room section, filled from the project-wide counts.
            this.WriteLoudspeakerCounts(doc, this.Project.GetLoudspeakerCounts());
            // The overview file exists only when there are rooms, because CreatePrintVersion calls
            // SaveOverviewImage under the same condition. Without rooms overviewSize stays empty,
            // and Math.Max(0, 0) would make the divisions below fail.
            if (this.Project.Rooms.Count > 0)
            {
                RTF.RcgInsertText(doc, Environment.NewLine + Environment.NewLine);
                RTF.RcgTextFont(doc, "Arial", 14, 0, 1);
                RTF.RcgTextColor(doc, 0, 0);
                RTF.RcgParaFlags(doc, RTF.ParaCenter);
                RTF.RcgInsertText(doc, Strings.en + Environment.NewLine + Environment.NewLine);
                RTF.RcgParaFlags(doc, RTF.ParaCenter);
                // The longer side of the overview maps to RTF.PageTextWidth. For example, a 3000 x
                // 1500 overview gives a width of PageTextWidth and a height of PageTextWidth / 2.
                int width = (RTF.PageTextWidth * this.overviewSize.Width) / Math.Max(this.overviewSize.Width, this.overviewSize.Height);
                int height = (RTF.PageTextWidth * this.overviewSize.Height) / Math.Max(this.overviewSize.Width, this.overviewSize.Height);
                RTF.RcgInsertPictFile(doc, this.Filename + ".Overview.bmp", width, height, 0);
            }
        }

        /// <summary>
        /// Runs the whole export. All images are saved before the document is opened, so every
        /// picture file exists by the time WriteProjectSummary and WriteRoom insert it by name. A
        /// cancel during the image phase deletes what was written and returns before RcgNewDoc. A
        /// cancel noticed before a room ends the document without RcgSaveFile, so no report file is
        /// written.
        /// </summary>
        public void CreatePrintVersion()
        {
            if (this.Project.Rooms.Count > 0)
            {
                this.SaveOverviewImage();
                // This check runs only when rooms exist. With no rooms, no cancel check runs
                // anywhere in this method, and the summary-only document is always saved.
                if (this.cancelled)
                {
                    this.DeleteTempFiles();
                    return;
                }
            }
            for (int i = 0; i < this.Project.Rooms.Count; i++)
            {
                // SaveRoomImage and SaveDistributionImage run in room order, with a cancel check
                // after each. roomBitmaps therefore ends up with exactly one bitmap per room in
                // index order when this loop completes.
                this.SaveRoomImage(i);
                if (this.cancelled)
                {
                    this.DeleteTempFiles();
                    return;
                }
                this.SaveDistributionImage(i);
                if (this.cancelled)
                {
                    this.DeleteTempFiles();
                    return;
                }
            }
            // The returned handle identifies this document in every later Rcg call and is passed
            // down to each writer method.
            int document = RTF.RcgNewDoc();
            // The order matters: the section is initialised before the header and footer are
            // defined, and only then does WriteProjectSummary begin the section text.
            RTF.RcgInitSect(document);
            this.WriteHeader(document);
            this.WriteFooter(document);
            this.WriteProjectSummary(document);
            for (int j = 0; j < this.Project.Rooms.Count; j++)
            {
                // Cancel is checked before each room, not after the last one. A cancel arriving
                // after the final WriteRoom call still lets the file be saved.
                if (this.cancelled)
                {
                    RTF.RcgEndDoc(document);
                    this.DeleteTempFiles();
                    return;
                }
                // Since j > 0 can only hold when there are at least two rooms, this is true for
                // every room exactly when Rooms.Count > 1. With three rooms all three get a page
                // break; with one room it is false.
                this.WriteRoom(document, j, (j > 0) || (this.Project.Rooms.Count > 1));
            }
            // The report is saved to Filename itself. The temporary images beside it are deleted
            // only after this call and RcgEndDoc have returned.
            RTF.RcgSaveFile(document, this.Filename);
            RTF.RcgEndDoc(document);
            this.DeleteTempFiles();
        }

        /// <summary>
        /// Write-only. Any assigned value, even false, sets cancelled to true, so assigning false
        /// cannot undo a cancel.
        /// </summary>
        public bool Cancel
        {
            set
            {
                this.cancelled = true;
            }
        }

        /// <summary>
        /// No checks on set. The same string is used for the saved RTF, as the prefix of every
        /// temporary image path, and as the left-hand footer text.
        /// </summary>
        public string Filename
        {
            get
            {
                return this.filename;
            }
            set
            {
                this.filename = value;
            }
        }

        /// <summary>
        /// Must be non-null before CreatePrintVersion, which reads Rooms, Title, Author, Notes and
        /// the unit factors from it.
        /// </summary>
        public Project Project
        {
            get
            {
                return this.project;
            }
            set
            {
                this.project = value;
            }
        }
    }
}
