// Stand-in for RCG32.dll, the native Windows library that RTF/RTF.cs declares its report calls
// from; it can't be had. This managed replacement writes the same kind of document as plain RTF:
// sections with header and footer, paragraphs with fonts, colours and alignment, tables of rows
// and cells, pictures, page fields and page breaks. Colours are 0xRRGGBB, sizes and widths twips.
// A background colour of 0 is none. Paragraph flags: 1 centres, 2 aligns right, 512 keeps the paragraph together. Cell flags: the
// 7th and 8th values draw a top and a bottom border, the 9th merges the cell with the one above
// (1 starts, 2 continues the merge).
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Text;

namespace EASE.Address.RTF
{
	internal static class RCG32
	{
		private class Document
		{
			public readonly StringBuilder Body = new StringBuilder();
			public readonly List<string> Fonts = new List<string>();
			public readonly List<int> Colors = new List<int>();
			public string Paragraph = @"\ql";
			public bool InCell;
			public int CellRight;
		}

		private static readonly Dictionary<int, Document> documents = new Dictionary<int, Document>();
		private static int lastHandle;

		public static int RcgNewDoc()
		{
			lock (documents)
			{
				documents[++lastHandle] = new Document();
				return lastHandle;
			}
		}

		public static int RcgEndDoc(int doc)
		{
			lock (documents) documents.Remove(doc);
			return 0;
		}

		private static Document Doc(int doc)
		{
			lock (documents) return documents[doc];
		}

		private static int Write(int doc, string rtf)
		{
			Doc(doc).Body.Append(rtf);
			return 0;
		}

		public static int RcgInitSect(int doc)
		{
			return Write(doc, @"\sectd ");
		}

		/// <summary>The stand-in keeps every section in the default page layout.</summary>
		public static int RcgSectInfo(int doc, int value1, int value2, int value3, int value4)
		{
			return 0;
		}

		public static int RcgParaStyleId(int doc, int styleId)
		{
			return Write(doc, @"\s" + styleId + " ");
		}

		public static int RcgParaFlags(int doc, int flags)
		{
			Document d = Doc(doc);
			d.Paragraph = ((flags & 3) == 1 ? @"\qc" : (flags & 3) == 2 ? @"\qr" : @"\ql") + ((flags & 512) != 0 ? @"\keep" : "");
			return Write(doc, @"\pard" + (d.InCell ? @"\intbl" : "") + d.Paragraph + " ");
		}

		public static int RcgResetParaProp(int doc)
		{
			return RcgParaFlags(doc, 0);
		}

		public static int RcgResetTextProp(int doc)
		{
			return Write(doc, @"\plain ");
		}

		public static int RcgBeginSectText(int doc)
		{
			return Write(doc, @"\pard\plain ");
		}

		public static int RcgTextFont(int doc, string fontName, int size, int flags, int charset)
		{
			Document d = Doc(doc);
			int font = d.Fonts.IndexOf(fontName);
			if (font < 0)
			{
				d.Fonts.Add(fontName);
				font = d.Fonts.Count - 1;
			}
			return Write(doc, string.Format(@"\f{0}\fs{1}{2}{3}{4}{5} ", font, 2 * size,
				(flags & 1) != 0 ? @"\b" : @"\b0", (flags & 2) != 0 ? @"\i" : @"\i0",
				(flags & 4) != 0 ? @"\ul" : @"\ul0", (flags & 8) != 0 ? @"\strike" : @"\strike0"));
		}

		private static int Color(Document d, int color)
		{
			int index = d.Colors.IndexOf(color);
			if (index < 0)
			{
				d.Colors.Add(color);
				index = d.Colors.Count - 1;
			}
			return index + 1;
		}

		public static int RcgTextColor(int doc, int foreColor, int backColor)
		{
			Document d = Doc(doc);
			return Write(doc, string.Format(@"\cf{0}\chcbpat{1} ", Color(d, foreColor), backColor == 0 ? 0 : Color(d, backColor)));
		}

		public static int RcgInsertText(int doc, string text)
		{
			var rtf = new StringBuilder();
			foreach (char c in text.Replace("\r\n", "\n"))
			{
				if (c == '\n') rtf.Append(@"\par ");
				else if (c == '\\' || c == '{' || c == '}') rtf.Append('\\').Append(c);
				else if (c > 127) rtf.Append(@"\u").Append((short)c).Append('?');
				else rtf.Append(c);
			}
			return Write(doc, rtf.ToString());
		}

		public static int RcgSaveFile(int doc, string fileName)
		{
			Document d = Doc(doc);
			var rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl");
			for (int i = 0; i < d.Fonts.Count; i++)
				rtf.AppendFormat(@"{{\f{0}\fswiss {1};}}", i, d.Fonts[i]);
			rtf.Append(@"}{\colortbl;");
			foreach (int c in d.Colors)
				rtf.AppendFormat(@"\red{0}\green{1}\blue{2};", (c >> 16) & 255, (c >> 8) & 255, c & 255);
			rtf.Append("}\n").Append(d.Body).Append("}\n");
			File.WriteAllText(fileName, rtf.ToString(), Encoding.ASCII);
			return 0;
		}

		/// <summary>Embeds the picture of the file as PNG, shown width by height twips.</summary>
		public static int RcgInsertPictFile(int doc, string fileName, int width, int height, int flags)
		{
			var png = new MemoryStream();
			using (var image = Image.FromFile(fileName))
				image.Save(png, ImageFormat.Png);
			var rtf = new StringBuilder();
			rtf.AppendFormat(@"{{\pict\pngblip\picwgoal{0}\pichgoal{1} ", width, height);
			foreach (byte b in png.ToArray())
				rtf.Append(b.ToString("x2", CultureInfo.InvariantCulture));
			return Write(doc, rtf.Append("}").ToString());
		}

		public static int RcgInsertPageField(int doc, int fieldType)
		{
			return Write(doc, @"{\field{\*\fldinst PAGE}{\fldrslt 1}}");
		}

		public static int RcgBeginHdrFtr(int doc, int hdrFtrType)
		{
			return Write(doc, hdrFtrType == 2 ? @"{\footer " : @"{\header ");
		}

		public static int RcgEndHdrFtr(int doc)
		{
			return Write(doc, @"\par}");
		}

		public static int RcgBeginTableRow(int doc, int value1, int value2, int value3, int value4, int value5)
		{
			Doc(doc).CellRight = 0;
			return Write(doc, @"\trowd\trgaph70" + (value4 != 0 ? @"\trkeep" : "") + " ");
		}

		public static int RcgBeginCellText(int doc)
		{
			Document d = Doc(doc);
			d.InCell = true;
			return Write(doc, @"\pard\intbl" + d.Paragraph + " ");
		}

		public static int RcgNextCellInfo(int doc, int value1, int value2, int value3, int value4, int value5, int value6, int value7, int value8, int value9)
		{
			Document d = Doc(doc);
			d.CellRight += value1;
			return Write(doc, string.Format(@"{0}{1}{2}\clcbpat{3}\cellx{4} ",
				value9 == 1 ? @"\clvmgf" : value9 == 2 ? @"\clvmrg" : "",
				value7 != 0 ? @"\clbrdrt\brdrs" : "", value8 != 0 ? @"\clbrdrb\brdrs" : "",
				Color(d, value4), d.CellRight));
		}

		public static int RcgEndCellText(int doc)
		{
			Doc(doc).InCell = false;
			return Write(doc, @"\cell ");
		}

		public static int RcgEndTableRow(int doc)
		{
			return Write(doc, @"\row\pard ");
		}

		public static int RcgInsertBreak(int doc, int breakType)
		{
			return Write(doc, @"\page ");
		}
	}
}
