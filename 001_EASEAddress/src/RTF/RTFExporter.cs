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
    /// Builds the printable report in two passes: first every image is rendered to a temporary
    /// bitmap file beside the output, then the document is written and saved, and the temporary
    /// files are deleted at the end or on cancel.
    /// </summary>
    internal class RTFExporter : IExporter
    {
        private string filename;
        private Project project;
        private List<string> tempFiles;
        private List<Bitmap> roomBitmaps;
        private bool cancelled;
        private Size overviewSize = Size.Empty;
        private int imageResolution = 0x3e8;
        private int imageQuality = 100;
        private int labelColumnWidth = 0xb0b;
        private int fontSize = 10;

        public RTFExporter()
        {
            Filename = "";
            this.Project = null;
            this.tempFiles = new List<string>();
            this.roomBitmaps = new List<Bitmap>();
        }

        /// <summary>
        /// Failures are swallowed, so cleanup never throws. If one deletion fails, the rest of the
        /// files are not attempted and the list is kept.
        /// </summary>
        private void DeleteTempFiles()
        {
            try
            {
                for (int i = 0; i < this.tempFiles.Count; i++)
                {
                    string path = this.tempFiles[i];
                    System.IO.File.Delete(path);
                }
                this.tempFiles.Clear();
            }
            catch
            {
            }
        }

        private void WriteRoom(int doc, int roomIndex, bool newPage)
        {
            Room room = this.Project.Rooms[roomIndex];
            if (newPage)
            {
                RTF.w(doc, RTF.zt);
            }
            else
            {
                RTF.j(doc, "Arial", 14, 0, 1);
                RTF.f(doc, RTF.zq);
                RTF.l(doc, Environment.NewLine + Environment.NewLine);
            }
            RTF.j(doc, "Arial", 14, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.f(doc, RTF.zq);
            RTF.l(doc, string.Format("{0}: {1}", Strings.dt, room.cs_) + Environment.NewLine + Environment.NewLine);
            RTF.f(doc, RTF.zq);
            // The room image is scaled so that its longer side equals RTF.aal and the aspect ratio
            // is kept; for example a 2000 x 1000 bitmap gives a width of RTF.aal and a height of
            // RTF.aal / 2. This reads roomBitmaps[roomIndex], so SaveRoomImage must have run for
            // every room, in order, before WriteRoom is called.
            int width = (RTF.aal * this.roomBitmaps[roomIndex].Width) / Math.Max(this.roomBitmaps[roomIndex].Width, this.roomBitmaps[roomIndex].Height);
            int height = (RTF.aal * this.roomBitmaps[roomIndex].Height) / Math.Max(this.roomBitmaps[roomIndex].Width, this.roomBitmaps[roomIndex].Height);
            // This name must match the one built in SaveRoomImage exactly, because the document
            // refers to the file on disk by this path.
            string filename = this.Filename + string.Format(".Room_{0}.bmp", roomIndex);
            RTF.n(doc, filename, width, height, 0);
            RTF.l(doc, Environment.NewLine + Environment.NewLine);
            width = RTF.aal;
            height = RTF.aal / 3;
            // This name must match SaveDistributionImage; the distribution image is always drawn
            // at full width and one third of that height, whatever the bitmap's own proportions.
            filename = this.Filename + string.Format(".Distribution_{0}.bmp", roomIndex);
            RTF.n(doc, filename, width, height, 0);
            RTF.l(doc, Environment.NewLine + Environment.NewLine);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.em + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, room.cs_);
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.du + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.cu_), UnitHelper.LengthTag));
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.al + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.cr_), UnitHelper.LengthTag));
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.ep + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, room.NetworkVoltage.d);
            RTF.u(doc);
            RTF.v(doc);
            // A value of cx_ at or below 1 skips this row. Above 1 it is shown as a negative
            // level: for example cx_ = 2 gives -20 * log10(2) = -6.0. The row is still left out
            // when that level rounds to 0.0 at one decimal place.
            if (room.cx_ > 1.0)
            {
                double num5 = -20.0 * Math.Log10(room.cx_);
                if (Math.Round(num5, 1) != 0.0)
                {
                    RTF.f(doc, RTF.zs);
                    RTF.r(doc, 0, 0, 0, 0, 0);
                    RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                    RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                    RTF.s(doc);
                    RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
                    RTF.k(doc, 0, 0);
                    RTF.l(doc, Strings.dz + ":");
                    RTF.u(doc);
                    RTF.s(doc);
                    RTF.h(doc);
                    RTF.j(doc, "Arial", this.fontSize, 0, 1);
                    RTF.k(doc, 0, 0);
                    // cy_ is shown one-based.
                    RTF.l(doc, string.Format(Strings.gj, room.cy_ + 1, num5));
                    RTF.u(doc);
                    RTF.v(doc);
                }
            }
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.er + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, string.Format("{0:F0}W", room.bm(false)));
            RTF.u(doc);
            RTF.v(doc);
            // The value columns share the width that remains after the label column; at first it
            // is split into thirds, and it is reassigned later for the loudspeaker table.
            int num = (RTF.aal - this.labelColumnWidth) / 3;
            if (room.CeilingGrid.Enabled)
            {
                RTF.f(doc, RTF.zs);
                RTF.r(doc, 0, 0, 0, 0, 0);
                // Only the first row of this block passes RTF.aai for the label cell, and the rows
                // that follow pass RTF.aaj with an empty label, so the label cells are treated as
                // one group across dX, dY and the following rows.
                RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.aai);
                RTF.t(doc, num, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                RTF.t(doc, (RTF.aal - this.labelColumnWidth) - num, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.s(doc);
                RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
                RTF.k(doc, 0, 0);
                RTF.l(doc, Strings.ef + ":");
                RTF.u(doc);
                RTF.s(doc);
                RTF.j(doc, "Arial", 10, RTF.aae, 1);
                RTF.k(doc, 0, 0);
                RTF.f(doc, RTF.zr);
                RTF.l(doc, "dX:");
                RTF.u(doc);
                RTF.s(doc);
                RTF.h(doc);
                RTF.j(doc, "Arial", 10, 0, 1);
                RTF.k(doc, 0, 0);
                RTF.f(doc, RTF.zs);
                RTF.l(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.CeilingGrid.XInterval), UnitHelper.LengthTag));
                RTF.u(doc);
                RTF.v(doc);
                RTF.r(doc, 0, 0, 0, 0, 0);
                RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.aaj);
                RTF.t(doc, num, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                RTF.t(doc, (RTF.aal - this.labelColumnWidth) - num, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.s(doc);
                RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
                RTF.k(doc, 0, 0);
                RTF.l(doc, "");
                RTF.u(doc);
                RTF.s(doc);
                RTF.j(doc, "Arial", 10, RTF.aae, 1);
                RTF.k(doc, 0, 0);
                RTF.f(doc, RTF.zr);
                RTF.l(doc, "dY:");
                RTF.u(doc);
                RTF.s(doc);
                RTF.h(doc);
                RTF.j(doc, "Arial", 10, 0, 1);
                RTF.k(doc, 0, 0);
                RTF.f(doc, RTF.zs);
                RTF.l(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.CeilingGrid.YInterval), UnitHelper.LengthTag));
                RTF.u(doc);
                RTF.v(doc);
                RTF.r(doc, 0, 0, 0, 0, 0);
                RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.aaj);
                RTF.t(doc, num, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                RTF.t(doc, (RTF.aal - this.labelColumnWidth) - num, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.s(doc);
                RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
                RTF.k(doc, 0, 0);
                RTF.l(doc, "");
                RTF.u(doc);
                RTF.s(doc);
                RTF.j(doc, "Arial", 10, RTF.aae, 1);
                RTF.k(doc, 0, 0);
                RTF.f(doc, RTF.zr);
                RTF.l(doc, Strings.gp + ":");
                RTF.u(doc);
                RTF.s(doc);
                RTF.h(doc);
                RTF.j(doc, "Arial", 10, 0, 1);
                RTF.k(doc, 0, 0);
                RTF.f(doc, RTF.zs);
                RTF.l(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.CeilingGrid.OffsetX), UnitHelper.LengthTag));
                RTF.u(doc);
                RTF.v(doc);
                RTF.r(doc, 0, 0, 0, 0, 0);
                RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.aaj);
                RTF.t(doc, num, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                RTF.t(doc, (RTF.aal - this.labelColumnWidth) - num, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.s(doc);
                RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
                RTF.k(doc, 0, 0);
                RTF.l(doc, "");
                RTF.u(doc);
                RTF.s(doc);
                RTF.j(doc, "Arial", 10, RTF.aae, 1);
                RTF.k(doc, 0, 0);
                RTF.f(doc, RTF.zr);
                RTF.l(doc, Strings.gq + ":");
                RTF.u(doc);
                RTF.s(doc);
                RTF.h(doc);
                RTF.j(doc, "Arial", 10, 0, 1);
                RTF.k(doc, 0, 0);
                RTF.f(doc, RTF.zs);
                RTF.l(doc, string.Format("{0:F2} {1}", UnitHelper.ConvertM2X(room.CeilingGrid.OffsetY), UnitHelper.LengthTag));
                RTF.u(doc);
                RTF.v(doc);
                RTF.r(doc, 0, 0, 0, 0, 0);
                RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.aaj);
                RTF.t(doc, num, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
                RTF.t(doc, (RTF.aal - this.labelColumnWidth) - num, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.s(doc);
                RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
                RTF.k(doc, 0, 0);
                RTF.l(doc, "");
                RTF.u(doc);
                RTF.s(doc);
                RTF.j(doc, "Arial", 10, RTF.aae, 1);
                RTF.k(doc, 0, 0);
                RTF.f(doc, RTF.zr);
                RTF.l(doc, Strings.dy + ":");
                RTF.u(doc);
                RTF.s(doc);
                RTF.h(doc);
                RTF.j(doc, "Arial", 10, 0, 1);
                RTF.k(doc, 0, 0);
                RTF.f(doc, RTF.zs);
                RTF.l(doc, string.Format("{0:F1}°", room.CeilingGrid.Angle));
                RTF.u(doc);
                RTF.v(doc);
            }
            // This shares the layout of the project-wide counts table; a full-width white row
            // follows it as a spacer.
            this.WriteLoudspeakerCounts(doc, room.cm_);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 1, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.aai);
            RTF.t(doc, num, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, num, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, num, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.ev + ":");
            RTF.u(doc);
            RTF.f(doc, RTF.zr);
            RTF.s(doc);
            RTF.j(doc, "Arial", 10, RTF.aae, 1);
            RTF.l(doc, Strings.da);
            RTF.u(doc);
            RTF.s(doc);
            RTF.l(doc, string.Format("X [{0}]", UnitHelper.LengthTag));
            RTF.u(doc);
            RTF.s(doc);
            RTF.l(doc, string.Format("Y [{0}]", UnitHelper.LengthTag));
            RTF.u(doc);
            RTF.g(doc);
            RTF.v(doc);
            // The loop runs up to ck_ and indexes cn_, so cn_ must hold at least ck_ entries.
            for (int i = 0; i < room.ck_; i++)
            {
                RTF.r(doc, 0, 0, 0, 0, 0);
                RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.aaj);
                RTF.t(doc, num, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.t(doc, num, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.t(doc, num, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
                RTF.s(doc);
                RTF.j(doc, "Arial", 10, 0, 1);
                RTF.k(doc, 0, 0);
                RTF.l(doc, "");
                RTF.u(doc);
                RTF.f(doc, RTF.zr);
                RTF.s(doc);
                RTF.l(doc, string.Format("{0}", i + 1));
                RTF.u(doc);
                RTF.s(doc);
                RTF.l(doc, string.Format("{0:F2}", UnitHelper.ConvertM2X(room.cn_[i].f)));
                RTF.u(doc);
                RTF.s(doc);
                RTF.l(doc, string.Format("{0:F2}", UnitHelper.ConvertM2X(room.cn_[i].g)));
                RTF.u(doc);
                RTF.g(doc);
                RTF.v(doc);
            }
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.u(doc);
            RTF.v(doc);
            // This value of num is not read again in this method; the loudspeaker table below uses
            // fixed widths instead.
            num = (RTF.aal - this.labelColumnWidth) / 5;
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 1, 0);
            // These are fixed cell widths for the X, Y and last columns, and for the first data
            // column. The remaining width goes to the second column, which is RTF.aal -
            // labelColumnWidth - num4 - num2 - 2 * num3. If RTF.aal is not wide enough, this can
            // become zero or negative.
            int num3 = (int)Math.Round(737.0999999999999);
            int num2 = (int)Math.Round(453.60000000000002);
            int num4 = (int)Math.Round((double)2268.0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.aai);
            RTF.t(doc, num2, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            // Each data row repeats this same width expression so that its columns line up with
            // the header row.
            RTF.t(doc, ((RTF.aal - this.labelColumnWidth) - num4) - num2 - (2 * num3), 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, num3, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, num3, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, num4, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.co + ":");
            RTF.u(doc);
            RTF.f(doc, RTF.zr);
            RTF.j(doc, "Arial", 10, RTF.aae, 1);
            RTF.s(doc);
            RTF.l(doc, Strings.da);
            RTF.u(doc);
            RTF.f(doc, RTF.zs);
            RTF.s(doc);
            RTF.l(doc, Strings.gf);
            RTF.u(doc);
            RTF.f(doc, RTF.zr);
            RTF.s(doc);
            RTF.l(doc, string.Format("X [{0}]", UnitHelper.LengthTag));
            RTF.u(doc);
            RTF.s(doc);
            RTF.l(doc, string.Format("Y [{0}]", UnitHelper.LengthTag));
            RTF.u(doc);
            RTF.s(doc);
            // The header of the last column and the value in each row both depend on ca_.c > 0, so
            // these two places have to change together.
            if (room.NetworkVoltage.c > 0.0)
            {
                RTF.l(doc, Strings.ey);
            }
            else
            {
                RTF.l(doc, Strings.cc);
            }
            RTF.u(doc);
            RTF.g(doc);
            RTF.v(doc);
            for (int j = 0; j < room.Loudspeakers.Count; j++)
            {
                Loudspeaker loudspeaker = room.Loudspeakers[j];
                // Rows alternate between white and a light grey, starting with white for the first
                // loudspeaker.
                int num7 = (j % 2) == 0 ? 0xffffff : 0xf8f8f8;
                RTF.r(doc, 0, 0, 0, 0, 0);
                RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.aaj);
                RTF.t(doc, num2, 0, 0, num7, 0, 0, 0, 0, 0);
                RTF.t(doc, ((RTF.aal - this.labelColumnWidth) - num4) - num2 - (2 * num3), 0, 0, num7, 0, 0, 0, 0, 0);
                RTF.t(doc, num3, 0, 0, num7, 0, 0, 0, 0, 0);
                RTF.t(doc, num3, 0, 0, num7, 0, 0, 0, 0, 0);
                RTF.t(doc, num4, 0, 0, num7, 0, 0, 0, 0, 0);
                RTF.s(doc);
                RTF.j(doc, "Arial", 10, 0, 1);
                RTF.k(doc, 0, 0);
                RTF.l(doc, "");
                RTF.u(doc);
                RTF.f(doc, RTF.zr);
                RTF.s(doc);
                RTF.l(doc, string.Format("{0}", j + 1));
                RTF.u(doc);
                RTF.f(doc, RTF.zs);
                RTF.s(doc);
                RTF.l(doc, loudspeaker.w.ToString());
                RTF.u(doc);
                RTF.f(doc, RTF.zr);
                RTF.s(doc);
                RTF.l(doc, string.Format("{0:F2}", UnitHelper.ConvertM2X(loudspeaker.z)));
                RTF.u(doc);
                RTF.s(doc);
                RTF.l(doc, string.Format("{0:F2}", UnitHelper.ConvertM2X(loudspeaker.aa)));
                RTF.u(doc);
                RTF.s(doc);
                // When az_ is set, the row shows the Strings.cx text instead of a value, whichever
                // mode ca_.c selects.
                if (loudspeaker.az_)
                {
                    RTF.l(doc, Strings.cx);
                }
                else if (room.NetworkVoltage.c > 0.0)
                {
                    RTF.l(doc, string.Format("{0}", loudspeaker.h()));
                }
                else
                {
                    RTF.l(doc, string.Format("{0:F1}", loudspeaker.y));
                }
                RTF.u(doc);
                RTF.g(doc);
                RTF.v(doc);
            }
            RTF.l(doc, Environment.NewLine + Environment.NewLine);
        }

        private void SaveOverviewImage()
        {
            // Stores the bitmap size so that WriteProjectSummary can scale the overview image with
            // its aspect ratio kept; overviewSize stays empty if there are no rooms, and the image
            // is then not referenced.
            Bitmap bitmap = this.Project.c(this.imageResolution);
            bitmap.Save(this.Filename + ".Overview.bmp", ImageFormat.Bmp);
            this.tempFiles.Add(this.Filename + ".Overview.bmp");
            this.overviewSize = new Size(bitmap.Width, bitmap.Height);
        }

        private void SaveRoomImage(int roomIndex)
        {
            Bitmap bitmap = this.Project.Rooms[roomIndex].bj(this.imageResolution);
            string filename = this.Filename + string.Format(".Room_{0}.bmp", roomIndex);
            bitmap.Save(filename, ImageFormat.Bmp);
            this.tempFiles.Add(filename);
            // The bitmap is kept in memory because WriteRoom reads its dimensions, and the list
            // index lines up with roomIndex only because rooms are saved in order starting from 0.
            this.roomBitmaps.Add(bitmap);
        }

        private void SaveDistributionImage(int roomIndex)
        {
            Bitmap bitmap = this.Project.Rooms[roomIndex].bk(this.imageResolution);
            string filename = this.Filename + string.Format(".Distribution_{0}.bmp", roomIndex);
            bitmap.Save(filename, ImageFormat.Bmp);
            this.tempFiles.Add(filename);
        }

        private void WriteLoudspeakerCounts(int doc, List<LoudspeakerCount> counts)
        {
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.aai);
            RTF.t(doc, this.labelColumnWidth / 2, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            // Together the three cells fill RTF.aal: labelColumnWidth + labelColumnWidth/2 +
            // (RTF.aal - 3*labelColumnWidth/2).
            RTF.t(doc, RTF.aal - ((3 * this.labelColumnWidth) / 2), 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.ew + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", 10, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.f(doc, RTF.zq);
            RTF.l(doc, Strings.dx);
            RTF.u(doc);
            RTF.g(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", 10, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.ex);
            RTF.u(doc);
            RTF.v(doc);
            for (int i = 0; i < counts.Count; i++)
            {
                RTF.r(doc, 0, 0, 0, 0, 0);
                RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, RTF.aaj);
                // The stripes start with white for the first entry and alternate with a light
                // grey; the first cell of each row is left empty so that only the label column
                // spans the group.
                RTF.t(doc, this.labelColumnWidth / 2, 0, 0, (0 == (i % 2)) ? 0xffffff : 0xf0f0f0, 0, 0, 0, 0, 0);
                RTF.t(doc, RTF.aal - ((3 * this.labelColumnWidth) / 2), 0, 0, (0 == (i % 2)) ? 0xffffff : 0xf0f0f0, 0, 0, 0, 0, 0);
                RTF.s(doc);
                RTF.u(doc);
                RTF.s(doc);
                RTF.h(doc);
                RTF.f(doc, RTF.zq);
                RTF.j(doc, "Arial", 10, 0, 1);
                RTF.k(doc, 0, 0);
                RTF.l(doc, counts[i].c.ToString());
                RTF.u(doc);
                RTF.g(doc);
                RTF.s(doc);
                RTF.h(doc);
                RTF.j(doc, "Arial", 10, 0, 1);
                RTF.k(doc, 0, 0);
                RTF.l(doc, counts[i].d);
                RTF.u(doc);
                RTF.v(doc);
            }
        }

        private void WriteHeader(int doc)
        {
            RTF.p(doc, RTF.zu);
            RTF.j(doc, "Arial", 8, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal / 2, 0, 0, 0xffffff, 0, 0, 0, 1, 0);
            RTF.t(doc, RTF.aal / 2, 0, 0, 0xffffff, 0, 0, 0, 1, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", 8, 0, 1);
            RTF.k(doc, 0, 0);
            // The date and time are taken when the header is written, using the current culture's
            // short formats.
            RTF.l(doc, EASEAddress.sc + Environment.NewLine + string.Format(Strings.eg, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString()));
            RTF.u(doc);
            RTF.s(doc);
            RTF.j(doc, "Arial", 8, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.f(doc, RTF.zr);
            RTF.l(doc, this.Project.Title);
            RTF.u(doc);
            RTF.v(doc);
            RTF.q(doc);
        }

        private void WriteFooter(int doc)
        {
            RTF.p(doc, RTF.zy);
            RTF.j(doc, "Arial", 8, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.r(doc, 0, 0, 0, 0, 0);
            // The right-hand cell has a fixed width, and the left-hand cell gets whatever is left
            // of RTF.aal.
            RTF.t(doc, RTF.aal - 0x6a5, 0, 0, 0xffffff, 0, 0, 1, 0, 0);
            RTF.t(doc, 0x6a5, 0, 0, 0xffffff, 0, 0, 1, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", 8, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, this.Filename);
            RTF.u(doc);
            RTF.s(doc);
            RTF.j(doc, "Arial", 8, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.f(doc, RTF.zr);
            RTF.l(doc, " - ");
            RTF.o(doc, RTF.aac);
            RTF.l(doc, " - ");
            RTF.u(doc);
            RTF.v(doc);
            RTF.q(doc);
        }

        private void WriteProjectSummary(int doc)
        {
            RTF.i(doc);
            RTF.j(doc, "Arial", 14, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.f(doc, RTF.zq);
            RTF.l(doc, Strings.et + Environment.NewLine + Environment.NewLine);
            // This resets the label column width to its initial value before the summary table,
            // which all the later tables reuse.
            this.labelColumnWidth = 0xb0b;
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.eu + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, this.Project.Title);
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.ea + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, this.Project.Author);
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.eb + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, this.Project.AuthorsCompany);
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.eq + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            // This reads the field directly rather than going through Project; when Notes is empty,
            // only the formatted line is written, with no leading blank line.
            if (this.project.Notes != "")
            {
                RTF.l(doc, this.Project.Notes + Environment.NewLine + string.Format(Strings.dj, EASEAddress.ru));
            }
            else
            {
                RTF.l(doc, string.Format(Strings.dj, EASEAddress.ru));
            }
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.fo + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, string.Format("{0:F1}{1}", UnitHelper.TemperatureFromInternal(this.Project.Temperature), UnitHelper.TemperatureUnit));
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.es + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            // If bs_ is not found in al_, IndexOf returns -1, and this is clamped to 0 so the
            // first label is shown instead of raising an index error. The same applies to br_
            // below.
            RTF.l(doc, UnitHelper.HumidityUnits[Math.Max(0, Array.IndexOf<float>(UnitHelper.HumidityFactors, this.Project.HumidityFactor))]);
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.eh + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, UnitHelper.AirPressureUnits[Math.Max(0, Array.IndexOf<float>(UnitHelper.AirPressureFactors, this.Project.AirPressureFactor))]);
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.eo + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            string str = "";
            string str2 = ((LogSpectrumResolution)EASEAddress.FrequencyViewScale).GetFrequencyISOLabel(EASEAddress.FrequencyViewScale.GetBandIndex(EASEAddress.Settings.MappingFrequency), true);
            // An averaging value of 3 replaces the band label with a fixed text; values outside 0
            // to 3 leave the band part empty, and only the weighting text follows.
            switch (EASEAddress.Settings.MappingAveraging)
            {
                case 0:
                    str = str + string.Format("{0}", str2);
                    break;

                case 1:
                    str = str + string.Format("{0} ({1})", str2, Strings.db);
                    break;

                case 2:
                    str = str + string.Format("{0} ({1})", str2, Strings.fx);
                    break;

                case 3:
                    str = str + Strings.h;
                    break;
            }
            str = str + (EASEAddress.Settings.MappingAWeighted ? (", " + Strings.e) : (", " + Strings.go));
            if (EASEAddress.Settings.MappingIsRelative)
            {
                str = str + string.Format(", {0}: ±{1:F0}dB", Strings.ds, EASEAddress.Settings.MappingRelativeTarget);
            }
            RTF.l(doc, str);
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.ei + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            // Any type other than 0 or 1 falls through to the third label.
            if (EASEAddress.Settings.InputSignalType == 1)
            {
                RTF.l(doc, Strings.ej);
            }
            else if (EASEAddress.Settings.InputSignalType == 0)
            {
                RTF.l(doc, Strings.el);
            }
            else
            {
                RTF.l(doc, Strings.ek);
            }
            RTF.u(doc);
            RTF.v(doc);
            RTF.f(doc, RTF.zs);
            RTF.r(doc, 0, 0, 0, 0, 0);
            RTF.t(doc, this.labelColumnWidth, 0, 0, 0xe0e0e0, 0, 0, 0, 0, 0);
            RTF.t(doc, RTF.aal - this.labelColumnWidth, 0, 0, 0xffffff, 0, 0, 0, 0, 0);
            RTF.s(doc);
            RTF.j(doc, "Arial", this.fontSize, RTF.aae, 1);
            RTF.k(doc, 0, 0);
            RTF.l(doc, Strings.ec + ":");
            RTF.u(doc);
            RTF.s(doc);
            RTF.h(doc);
            RTF.j(doc, "Arial", this.fontSize, 0, 1);
            RTF.k(doc, 0, 0);
            if (EASEAddress.Settings.CalcSpectrumDefinition == 1)
            {
                RTF.l(doc, Strings.ee);
            }
            else
            {
                RTF.l(doc, Strings.ed);
            }
            RTF.u(doc);
            RTF.v(doc);
            this.WriteLoudspeakerCounts(doc, this.Project.b());
            // The overview heading and image appear only when the project has rooms, which matches
            // the condition under which SaveOverviewImage wrote the file.
            if (this.Project.Rooms.Count > 0)
            {
                RTF.l(doc, Environment.NewLine + Environment.NewLine);
                RTF.j(doc, "Arial", 14, 0, 1);
                RTF.k(doc, 0, 0);
                RTF.f(doc, RTF.zq);
                RTF.l(doc, Strings.en + Environment.NewLine + Environment.NewLine);
                RTF.f(doc, RTF.zq);
                // This has the same longest-side scaling as the room images.
                int width = (RTF.aal * this.overviewSize.Width) / Math.Max(this.overviewSize.Width, this.overviewSize.Height);
                int height = (RTF.aal * this.overviewSize.Height) / Math.Max(this.overviewSize.Width, this.overviewSize.Height);
                RTF.n(doc, this.Filename + ".Overview.bmp", width, height, 0);
            }
        }

        /// <summary>
        /// Cancellation is only checked between the steps. A step that is already running finishes,
        /// and then the temporary files are deleted and no output file is written. Cancelling after
        /// the last room has been written still lets the document be saved.
        /// </summary>
        public void CreatePrintVersion()
        {
            if (this.Project.Rooms.Count > 0)
            {
                this.SaveOverviewImage();
                if (this.cancelled)
                {
                    this.DeleteTempFiles();
                    return;
                }
            }
            for (int i = 0; i < this.Project.Rooms.Count; i++)
            {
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
            // The header and footer have to be defined before the body content is written.
            int document = RTF.a();
            RTF.c(document);
            this.WriteHeader(document);
            this.WriteFooter(document);
            this.WriteProjectSummary(document);
            for (int j = 0; j < this.Project.Rooms.Count; j++)
            {
                if (this.cancelled)
                {
                    this.DeleteTempFiles();
                    return;
                }
                // A page break comes before every room section whenever there is more than one
                // room, so the first room also starts on its own page after the summary; a lone
                // room follows the summary on the same page after a heading spacer.
                this.WriteRoom(document, j, (j > 0) || (this.Project.Rooms.Count > 1));
            }
            // The document is saved before the temporary images are deleted, because they are
            // referenced by their path until this point.
            RTF.m(document, this.Filename);
            RTF.b(document);
            this.DeleteTempFiles();
        }

        /// <summary>
        /// This property can only be set, and any assigned value cancels, including false; once
        /// set, it is never reset on this instance.
        /// </summary>
        public bool Cancel
        {
            set
            {
                this.cancelled = true;
            }
        }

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
