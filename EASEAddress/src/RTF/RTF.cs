/*
 * Gives callers one static entry point for building an RTF document. Each method passes its
 * arguments unchanged to the RCG32 method of the same name and returns that method's int result.
 * The fields name the numeric flags, style ids and sizes those calls take. The wrappers add no
 * checks, so handle validity and call order rest entirely on RCG32.
 */
using System.Windows.Forms;
using System.Drawing.Printing;


namespace EASE.Address.RTF
{
    /// <summary>
    /// Static wrapper over RCG32.dll, which the managed stand-in RCG32 replaces. The int returned
    /// by RcgNewDoc is the document handle that every other call takes first, and RcgEndDoc
    /// closes it.
    /// </summary>
    public static class RTF
    {

#region "DLL_Declarations"

        /// <summary>
        /// SectionStart, SectionLandscape and SectionTitlePage are the distinct bits 1, 2 and 1024,
        /// so OR-ing them keeps each one recoverable; for example, 1 | 2 gives 3.
        /// </summary>
        public static int SectionStart = 1;
        public static int SectionLandscape = 2;
        public static int SectionTitlePage = 1024;
        /// <summary>
        /// Several constants here share the value 2 (BreakPage, SectionLandscape, HdrFtrFooter,
        /// PageFieldNumber), so a value's meaning depends on which call receives it.
        /// </summary>
        public static int BreakPage = 2;
        /// <summary>
        /// StyleId1 to StyleId8 simply hold 1 to 8.
        /// </summary>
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
        /// <summary>
        /// Text style bits 1, 2, 4 and 8 do not overlap, so TextBold | TextItalic gives 3 and all
        /// four together give 15.
        /// </summary>
        public static int TextBold = 1;
        public static int TextItalic = 2;
        public static int TextUnderline = 4;
        public static int TextStrikeout = 8;
        /// <summary>
        /// 567 comes from 1440 twips per inch divided by 2.54 cm, rounded.
        /// </summary>
        public const int TwipsPerCentimeter = 567;
        /// <summary>
        /// 9412 twips divided by 567 is about 16.6 cm.
        /// </summary>
        public static int PageTextWidth = 9412 ; //= 16 * 567 + 20;
        /// <summary>Paragraph flags: centred, right-aligned, left-aligned.</summary>
        public static int ParaCenter = 1;
        public static int ParaRight = 2;
        /// <summary>
        /// ParaLeft is 0, so it sets no bit, and OR-ing it into other paragraph flags leaves them
        /// unchanged.
        /// </summary>
        public static int ParaLeft = 0;
        /// <summary>Cell flags: the first cell of a vertical merge, and a cell merged into it.</summary>
        public static int CellMergeFirst = 1;
        public static int CellMerged = 2;

        /// <summary>
        /// RCG32's int result is returned as is here and in every wrapper below; nothing in this
        /// class inspects it.
        /// </summary>
        public static int RcgNewDoc() => RCG32.RcgNewDoc();

        public static int RcgEndDoc(int doc) => RCG32.RcgEndDoc(doc);


        public static int RcgInitSect(int doc) => RCG32.RcgInitSect(doc);


        public static int RcgSectInfo(int doc, int value1, int value2, int value3, int value4) => RCG32.RcgSectInfo(doc, value1, value2, value3, value4);

        public static int RcgParaStyleId(int doc, int styleId) => RCG32.RcgParaStyleId(doc, styleId);


        public static int RcgParaFlags(int doc, int flags) => RCG32.RcgParaFlags(doc, flags);


        public static int RcgResetParaProp(int doc) => RCG32.RcgResetParaProp(doc);


        public static int RcgResetTextProp(int doc) => RCG32.RcgResetTextProp(doc);


        public static int RcgBeginSectText(int doc) => RCG32.RcgBeginSectText(doc);


        public static int RcgTextFont(int doc, string fontName, int size, int flags, int charset) => RCG32.RcgTextFont(doc, fontName, size, flags, charset);


        public static int RcgTextColor(int doc, int foreColor, int backColor) => RCG32.RcgTextColor(doc, foreColor, backColor);

        public static int RcgInsertText(int doc, string text) => RCG32.RcgInsertText(doc, text);


        public static int RcgSaveFile(int doc, string fileName) => RCG32.RcgSaveFile(doc, fileName);

        public static int RcgInsertPictFile(int doc, string fileName, int width, int height, int flags) => RCG32.RcgInsertPictFile(doc, fileName, width, height, flags);

        /// <summary>
        /// PageFieldNumber (2) is the only page field constant defined here.
        /// </summary>
        public static int RcgInsertPageField(int doc, int fieldType) => RCG32.RcgInsertPageField(doc, fieldType);

        public static int RcgBeginHdrFtr(int doc, int hdrFtrType) => RCG32.RcgBeginHdrFtr(doc, hdrFtrType);


        public static int RcgEndHdrFtr(int doc) => RCG32.RcgEndHdrFtr(doc);

        public static int RcgBeginTableRow(int doc, int value1, int value2, int value3, int value4, int value5) => RCG32.RcgBeginTableRow(doc, value1, value2, value3, value4, value5);

        public static int RcgBeginCellText(int doc) => RCG32.RcgBeginCellText(doc);

        public static int RcgNextCellInfo(int doc, int value1, int value2, int value3, int value4, int value5, int value6, int value7, int value8, int value9) => RCG32.RcgNextCellInfo(doc, value1, value2, value3, value4, value5, value6, value7, value8, value9);


        public static int RcgEndCellText(int doc) => RCG32.RcgEndCellText(doc);

        public static int RcgEndTableRow(int doc) => RCG32.RcgEndTableRow(doc);


        /// <summary>
        /// BreakPage (2) is the only break constant defined here.
        /// </summary>
        public static int RcgInsertBreak(int doc, int breakType) => RCG32.RcgInsertBreak(doc, breakType);

#endregion





    }
}
