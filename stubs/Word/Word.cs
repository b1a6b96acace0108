// Stand-in for Microsoft Word (Microsoft.Office.Interop.Word): Word is a host program that can't run here.
// It holds only the members that WordUtil calls. The document is kept in memory as paragraphs and tables,
// and SaveAs2 writes its text: each paragraph on its own line, each table row as its cells' text joined by " | ".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    public enum WdColor { wdColorBlack = 0, wdColorRed = 255, wdColorGreen = 32768, wdColorYellow = 65535, wdColorDarkBlue = 8388608, wdColorWhite = 16777215 }

    public enum WdLineStyle { wdLineStyleNone = 0, wdLineStyleSingle = 1 }

    public enum WdAutoFitBehavior { wdAutoFitFixed = 0, wdAutoFitContent = 1, wdAutoFitWindow = 2 }

    public class Application
    {
        public Documents Documents { get; } = new Documents();

        /// <summary>
        /// Empty here, while Word's Quit closes the application and saves or discards open
        /// documents as SaveChanges asks.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class Documents
    {
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            return new Document();
        }
    }

    /// <summary>Paragraphs and tables in document order: the document body or a table cell.</summary>
    public abstract class Container
    {
        internal readonly List<object> Items = new List<object>();

        internal string Write()
        {
            return string.Join(Environment.NewLine, Items.Select(item => item is Table table ? table.Write() : ((Paragraph)item).Text));
        }
    }

    public class Document : Container
    {
        public Paragraphs Paragraphs => new Paragraphs(this);

        public Tables Tables => new Tables(this);

        /// <summary>
        /// Writes plain text whatever FileFormat and the other arguments say, whereas Word saves in
        /// the requested format; fonts, colours, shading and borders set elsewhere never reach this
        /// file.
        /// </summary>
        public void SaveAs2(object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
            ref object LineEnding, ref object AddBiDiMarks, ref object CompatibilityMode)
        {
            File.WriteAllText(FileName.ToString(), Write() + Environment.NewLine);
        }
    }

    public class Font
    {
        public float Size { get; set; }
        public int Bold { get; set; }
        public WdColor Color { get; set; }
    }

    /// <summary>A paragraph's text, or a cell's, row's or table's content.</summary>
    public class Range
    {
        private readonly Container body;
        private readonly Paragraph paragraph;

        internal Range(Container body, Paragraph paragraph)
        {
            this.body = body;
            this.paragraph = paragraph;
        }

        public Font Font { get; } = new Font();

        public string Text
        {
            get { return paragraph != null ? paragraph.Text : body.Write(); }
            set
            {
                if (paragraph != null)
                {
                    paragraph.Text = value;
                    return;
                }
                body.Items.Clear();
                body.Items.Add(new Paragraph(body) { Text = value });
            }
        }

        public Paragraphs Paragraphs => new Paragraphs(body);

        public Tables Tables => new Tables(body);

        internal Container Body => body;

        public void InsertParagraphAfter()
        {
            body.Items.Insert(body.Items.IndexOf(paragraph) + 1, new Paragraph(body));
        }
    }

    public class ParagraphFormat
    {
        public float SpaceAfter { get; set; }
        public float SpaceBefore { get; set; }
    }

    public class Paragraph
    {
        internal string Text = "";

        internal Paragraph(Container body)
        {
            Range = new Range(body, this);
        }

        public Range Range { get; }

        public ParagraphFormat Format { get; } = new ParagraphFormat();
    }

    public class Paragraphs
    {
        private readonly Container body;

        internal Paragraphs(Container body)
        {
            this.body = body;
        }

        public float SpaceAfter { get; set; }
        public float SpaceBefore { get; set; }

        public Paragraph Add(ref object Range)
        {
            Paragraph paragraph = new Paragraph(body);
            body.Items.Add(paragraph);
            return paragraph;
        }
    }

    /// <summary>The tables that stand directly in a document or a cell, numbered from 1.</summary>
    public class Tables
    {
        private readonly Container body;

        internal Tables(Container body)
        {
            this.body = body;
        }

        public Table this[int index] => body.Items.OfType<Table>().ElementAt(index - 1);

        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            Table table = new Table(NumRows, NumColumns);
            Range.Body.Items.Add(table);
            return table;
        }
    }

    public class Columns
    {
        /// <summary>
        /// Empty here; in Word, AutoFit resizes the columns to fit their content.
        /// </summary>
        public void AutoFit() { }
    }

    public class Borders
    {
        public WdLineStyle InsideLineStyle { get; set; }
        public WdLineStyle OutsideLineStyle { get; set; }
    }

    public class Shading
    {
        public WdColor BackgroundPatternColor { get; set; }
    }

    public class Table
    {
        private readonly List<Row> rows;

        internal Table(int numRows, int numColumns)
        {
            rows = Enumerable.Range(0, numRows).Select(r => new Row(numColumns)).ToList();
        }

        /// <summary>
        /// Unlike Word, where a table's Range spans its content, this Range has no body, so reading
        /// or setting its Text throws NullReferenceException; only its Font holds values.
        /// </summary>
        public Range Range { get; } = new Range(null, null);

        public Columns Columns { get; } = new Columns();

        public Borders Borders { get; } = new Borders();

        public bool AllowAutoFit { get; set; }

        public Rows Rows => new Rows(rows);

        public void AutoFitBehavior(WdAutoFitBehavior Behavior) { }

        public Cell Cell(int Row, int Column)
        {
            return Rows[Row].Cells[Column];
        }

        internal string Write()
        {
            return string.Join(Environment.NewLine, rows.Select(row => string.Join(" | ", row.CellList.Select(cell => cell.Write()))));
        }
    }

    public class Rows
    {
        private readonly List<Row> rows;

        internal Rows(List<Row> rows)
        {
            this.rows = rows;
        }

        public Row this[int index] => rows[index - 1];
    }

    public class Row
    {
        internal readonly List<Cell> CellList;

        internal Row(int numColumns)
        {
            CellList = Enumerable.Range(0, numColumns).Select(c => new Cell(this)).ToList();
        }

        /// <summary>
        /// As with Table.Range, Text on this Range throws NullReferenceException here, while Word
        /// gives the row's text.
        /// </summary>
        public Range Range { get; } = new Range(null, null);

        public Shading Shading { get; } = new Shading();

        public Cells Cells => new Cells(CellList);
    }

    public class Cells
    {
        private readonly List<Cell> cells;

        internal Cells(List<Cell> cells)
        {
            this.cells = cells;
        }

        public Cell this[int index] => cells[index - 1];
    }

    public class Cell : Container
    {
        private readonly Row row;

        internal Cell(Row row)
        {
            this.row = row;
            Range = new Range(this, null);
        }

        public Range Range { get; }

        /// <summary>Joins this cell with the cells of its row up to MergeTo; their content moves into this cell.</summary>
        public void Merge(Cell MergeTo)
        {
            int first = row.CellList.IndexOf(this) + 1;
            List<Cell> merged = row.CellList.GetRange(first, row.CellList.IndexOf(MergeTo) - first + 1);
            merged.ForEach(cell => Items.AddRange(cell.Items));
            row.CellList.RemoveRange(first, merged.Count);
        }
    }
}
