using System.Runtime.InteropServices;
using EASE.Base;
using System.Windows.Forms;
using EASE.ABA.Globals;
using EASE.Core;
using EASE.Address.Commands;
using System.Drawing.Printing;


namespace EASE.Address.RTF
{
    /// <summary>
    /// Static P/Invoke wrapper over RCG32.dll. The int returned by RcgNewDoc is the document handle
    /// that every other call takes first, and RcgEndDoc closes it.
    /// </summary>
    public static class RTF
    {

#region "DLL_Declarations"

        public static int SectionStart = 1;
        public static int SectionLandscape = 2;
        /// <summary>
        /// Section values 1, 2 and 1024 and text values 1, 2, 4 and 8 are distinct bits, so they
        /// can be combined with | into one flags argument, e.g. TextBold | TextItalic = 3.
        /// </summary>
        public static int SectionTitlePage = 1024;
        /// <summary>
        /// BreakPage and SectionLandscape are both 2 but go to different calls, so keep each group
        /// with the call that takes it.
        /// </summary>
        public static int BreakPage = 2;
        public static int StyleId1 = 1;
        public static int StyleId2 = 2;
        public static int StyleId3 = 3;
        public static int StyleId4 = 4;
        public static int StyleId5 = 5;
        public static int StyleId6 = 6;
        public static int StyleId7 = 7;
        public static int StyleId8 = 8;
        public static int HdrFtrHeader = 1;
        public static int HdrFtrFooter = 2;
        public static int PageFieldNumber = 2;
        public static int ParaFlagKeepTogether = 512;
        public static int TextBold = 1;
        public static int TextItalic = 2;
        public static int TextUnderline = 4;
        public static int TextStrikeout = 8;
        /// <summary>
        /// A twip is 1/1440 inch, so one centimetre rounds to 567 twips.
        /// </summary>
        public const int TwipsPerCentimeter = 567;
        /// <summary>
        /// 16 cm of text at 567 twips per centimetre is 9072, and the extra 20 gives 9412. Changing
        /// TwipsPerCentimeter does not update this value.
        /// </summary>
        public static int PageTextWidth = 9412 ; //= 16 * 567 + 20;

        [DllImport("RCG32.dll", EntryPoint = "RcgNewDoc")]
        public static extern int RcgNewDoc();

        [DllImport("RCG32.dll", EntryPoint = "RcgEndDoc")]
        public static extern int RcgEndDoc(int doc);


        [DllImport("RCG32.dll", EntryPoint = "RcgInitSect")]
        public static extern int RcgInitSect(int doc);


        [DllImport("RCG32.dll", EntryPoint = "RcgSectInfo")]
        public static extern int RcgSectInfo(int doc, int value1, int value2, int value3, int value4);

        [DllImport("RCG32.dll", EntryPoint = "RcgParaStyleId")]
        public static extern int RcgParaStyleId(int doc, int styleId);


        [DllImport("RCG32.dll", EntryPoint = "RcgParaFlags")]
        public static extern int RcgParaFlags(int doc, int flags);


        [DllImport("RCG32.dll", EntryPoint = "RcgResetParaProp")]
        public static extern int RcgResetParaProp(int doc);


        [DllImport("RCG32.dll", EntryPoint = "RcgResetTextProp")]
        public static extern int RcgResetTextProp(int doc);


        [DllImport("RCG32.dll", EntryPoint = "RcgBeginSectText")]
        public static extern int RcgBeginSectText(int doc);


        /// <summary>
        /// Strings are marshalled with the default ANSI conversion of DllImport, so characters
        /// outside the system code page may not survive.
        /// </summary>
        [DllImport("RCG32.dll", EntryPoint = "RcgTextFont")]
        public static extern int RcgTextFont(int doc, string fontName, int size, int flags, int charset);


        [DllImport("RCG32.dll", EntryPoint = "RcgTextColor")]
        public static extern int RcgTextColor(int doc, int foreColor, int backColor);

        [DllImport("RCG32.dll", EntryPoint = "RcgInsertText")]
        public static extern int RcgInsertText(int doc, string text);


        [DllImport("RCG32.dll", EntryPoint = "RcgSaveFile")]
        public static extern int RcgSaveFile(int doc, string fileName);

        [DllImport("RCG32.dll", EntryPoint = "RcgInsertPictFile")]
        public static extern int RcgInsertPictFile(int doc, string fileName, int width, int height, int flags);

        [DllImport("RCG32.dll", EntryPoint = "RcgInsertPageField")]
        public static extern int RcgInsertPageField(int doc, int fieldType);

        /// <summary>
        /// Content inserted between RcgBeginHdrFtr and RcgEndHdrFtr goes to the header or footer,
        /// so each begin call needs a matching end call.
        /// </summary>
        [DllImport("RCG32.dll", EntryPoint = "RcgBeginHdrFtr")]
        public static extern int RcgBeginHdrFtr(int doc, int hdrFtrType);


        [DllImport("RCG32.dll", EntryPoint = "RcgEndHdrFtr")]
        public static extern int RcgEndHdrFtr(int doc);

        /// <summary>
        /// A table row is opened here and closed by RcgEndTableRow, with cell text placed between
        /// RcgBeginCellText and RcgEndCellText.
        /// </summary>
        [DllImport("RCG32.dll", EntryPoint = "RcgBeginTableRow")]
        public static extern int RcgBeginTableRow(int doc, int value1, int value2, int value3, int value4, int value5);

        [DllImport("RCG32.dll", EntryPoint = "RcgBeginCellText")]
        public static extern int RcgBeginCellText(int doc);

        [DllImport("RCG32.dll", EntryPoint = "RcgNextCellInfo")]
        public static extern int RcgNextCellInfo(int doc, int value1, int value2, int value3, int value4, int value5, int value6, int value7, int value8, int value9);


        [DllImport("RCG32.dll", EntryPoint = "RcgEndCellText")]
        public static extern int RcgEndCellText(int doc);

        [DllImport("RCG32.dll", EntryPoint = "RcgEndTableRow")]
        public static extern int RcgEndTableRow(int doc);


        [DllImport("RCG32.dll", EntryPoint = "RcgInsertBreak")]
        public static extern int RcgInsertBreak(int doc, int breakType);

#endregion





    }
}
