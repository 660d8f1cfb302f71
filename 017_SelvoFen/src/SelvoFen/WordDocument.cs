/*
 * Owns one Word application instance and one document, and holds the state that the helper objects
 * share: built-in style references, lists of tables, shapes and tables of contents keyed by caller
 * ids, caption labels and the current paragraph. Each constructor starts Word, then creates a
 * blank document, opens a file or adds a document based on a file. It then hands itself to the
 * Ustawienia, Obraz, Przypis, Tabela and Paragraf helpers. Only the no-argument constructor
 * applies default styles. _ZamknijOrazUsunProces closes the document and quits Word.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SelvoFen
{
    public class WordDocument
    {
        internal Microsoft.Office.Interop.Word.Application WordApp { get; set; }
        internal Microsoft.Office.Interop.Word.Document document { get; set; }
        internal ListGallery myGallery { get; set; }
        internal ListTemplate myList { get; set; }

        internal Microsoft.Office.Interop.Word.Style Heading1 { get; set; }
        internal Microsoft.Office.Interop.Word.Style Heading2 { get; set; }
        internal Microsoft.Office.Interop.Word.Style Heading3 { get; set; }
        internal Microsoft.Office.Interop.Word.Style Heading4 { get; set; }
        internal Microsoft.Office.Interop.Word.Style Normal { get; set; }
        internal Microsoft.Office.Interop.Word.Style Caption { get; set; }
        internal Microsoft.Office.Interop.Word.Style PageNumbers { get; set; }
        
        internal List<TableInfo> Tables = new List<TableInfo>();
        internal List<Table> footerTables = new List<Table>();
        internal List<ShapeInfo> Shapes = new List<ShapeInfo>();
        /// <summary>
        /// Filled by Ustawienia._WstawSpisTresci and searched by id in
        /// Ustawienia._AktualizujSpisTresci.
        /// </summary>
        internal List<SpisTresciInfo> SpisTresci = new List<SpisTresciInfo>();
        internal List<string> captionLabels = new List<string>();

        /// <summary>
        /// Set by _WstawSpisTresci to the paragraph that holds the new table of contents.
        /// </summary>
        internal Paragraph para { get; set; }
        /// <summary>
        /// Holds Missing.Value once UtworzNowyDokument runs. Documents.Add takes its optional
        /// arguments by ref, so they need a variable rather than a literal.
        /// </summary>
        internal object misValue;

        public Obraz Obraz { get; set; }
        public Ustawienia Ustawienia { get; set; }
        public Przypis Przypis { get; set; }
        public Tabela Tabela { get; set; }
        public Paragraf Paragraf { get; set; }
        /// <summary>
        /// Created by its initializer before any constructor body runs, so it exists even when Word
        /// fails to start.
        /// </summary>
        internal Commands Commands { get; set; } = new Commands();

        /// <summary>
        /// If Word fails to start, the helpers are still built and _UstawStyle returns at its
        /// WordApp null check, so construction completes with a null WordApp. The defaults are
        /// Calibri 11 black text, headings of 14, 12, 11 and 11, captions of 9, and Calibri 11 page
        /// numbers in Gray30.
        /// </summary>
        public WordDocument()
        {
            UtworzNowyDokument();

            this.Ustawienia = new Ustawienia(this);
            this.Obraz = new Obraz(this);
            this.Przypis = new Przypis(this);
            this.Tabela = new Tabela(this);
            this.Paragraf = new Paragraf(this);

            this.Ustawienia._UstawStyle("Calibri", 11, Color.Black, 14, 12, 11, 11, Color.Black, 9, Color.Black, false, false, false,
                "Calibri", 11, Color.Gray30);

        }

        /// <summary>
        /// Opens an existing file. A call with only a path binds to WordDocument(string) instead,
        /// because C# prefers the overload that needs no optional arguments. To reach this
        /// constructor, pass at least one of readOnly, disableAlerts or disableMacros.
        /// </summary>
        public WordDocument(string filePath, bool readOnly = false, bool disableAlerts = false, bool disableMacros = false)
        {
            try
            {
                WordApp = new Microsoft.Office.Interop.Word.Application();

                if (disableAlerts) WordApp.DisplayAlerts = WdAlertLevel.wdAlertsNone;
                // Set before Open so that it applies to the file being opened.
                if (disableMacros) WordApp.AutomationSecurity = Microsoft.Office.Core.MsoAutomationSecurity.msoAutomationSecurityForceDisable;

                document = WordApp.Documents.Open(filePath, ReadOnly: readOnly);
                

            }
            catch (Exception ex)
            {
                // Any exception from starting Word or opening the file shows a blocking message
                // box with the full exception text.
                System.Windows.Forms.MessageBox.Show("Program Word nie został poprawnie zainstalowany!!!\n\nBŁĄD: " + ex.ToString(), "WordDocumentGenerator", buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Error);
                // Quits whatever was started and sets WordApp to null, which the check below
                // relies on.
                _ZamknijOrazUsunProces();
            }

            // When Word failed to start or the file failed to open, Word has been closed, the
            // helper properties stay null and any later call through them fails.
            if (WordApp == null) return;

            this.Ustawienia = new Ustawienia(this);
            this.Obraz = new Obraz(this);
            this.Przypis = new Przypis(this);
            this.Tabela = new Tabela(this);
            this.Paragraf = new Paragraf(this);
        }

        /// <summary>
        /// Passes filePath to Documents.Add, which uses the file as the template for a new document
        /// rather than opening it. No default styles are applied, so the style fields stay null
        /// until _UstawStyle is called.
        /// </summary>
        public WordDocument(string filePath)
        {
            try
            {
                WordApp = new Microsoft.Office.Interop.Word.Application();

                document = WordApp.Documents.Add(filePath);
                // Makes the new document the active one, which _UstawMarginesyDokumentu and
                // _ZapiszJako reach through ActiveDocument.
                document.Activate();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Program Word nie został poprawnie zainstalowany!!!\n\nBŁĄD: " + ex.ToString(), "WordDocumentGenerator", buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Error);
                _ZamknijOrazUsunProces();
            }

            if (WordApp == null) return;

            this.Ustawienia = new Ustawienia(this);
            this.Obraz = new Obraz(this);
            this.Przypis = new Przypis(this);
            this.Tabela = new Tabela(this);
            this.Paragraf = new Paragraf(this);
        }

        /// <summary>
        /// Unlike the file-path constructors, a failure here does not call _ZamknijOrazUsunProces;
        /// WordApp simply stays null.
        /// </summary>
        private void UtworzNowyDokument()
        {
            try
            {
                WordApp = new Microsoft.Office.Interop.Word.Application();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Program Word nie został poprawnie zainstalowany!!!\n\nBŁĄD: " + ex.ToString(), "WordDocumentGenerator", buttons: MessageBoxButtons.OK, icon: MessageBoxIcon.Error);
            }
            

            if (WordApp == null) return;

            WordApp.WindowState = WdWindowState.wdWindowStateNormal;
            this.misValue = System.Reflection.Missing.Value;
            document = WordApp.Documents.Add(ref this.misValue, ref this.misValue, ref this.misValue, ref this.misValue);
            // -1 is Word's true. It gives the first page its own header and footer, which the
            // first-page header and footer methods in Ustawienia write to.
            WordApp.ActiveDocument.PageSetup.DifferentFirstPageHeaderFooter = -1;

        }

        /// <summary>
        /// Closes the document without saving, quits Word without saving, then releases both COM
        /// references. Setting the fields to null makes a second call skip every Word step.
        /// GC.Collect lets any remaining runtime wrappers be finalized so the Word process can end.
        /// </summary>
        public void _ZamknijOrazUsunProces()
        {
            if (document != null) document.Close(false);
            if (WordApp != null) WordApp.Quit(false);
            if (document != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(document);
            if(WordApp != null) System.Runtime.InteropServices.Marshal.ReleaseComObject(WordApp);
            document = null;
            WordApp = null;
            GC.Collect();

        }

        public void _Zapisz()
        {
            // Requires document to be non-null, so it fails after _ZamknijOrazUsunProces or a
            // failed start.
            document.Save();

        }

        /// <summary>
        /// Values outside Format fall back to Word's default save format. Saves WordApp's active
        /// document, which is not necessarily the document field.
        /// </summary>
        public void _ZapiszJako(string fileName, Format fileFormat)
        {
            WdSaveFormat f;
            switch (fileFormat)
            {
                case Format.default_doc: f = WdSaveFormat.wdFormatDocumentDefault; break;
                case Format.pdf: f = WdSaveFormat.wdFormatPDF; break;
                case Format.doc97: f = WdSaveFormat.wdFormatDocument; break;
                case Format.xdoc: f = WdSaveFormat.wdFormatXMLDocument; break;

                default: f = WdSaveFormat.wdFormatDocumentDefault; break;
            }
            WordApp.ActiveDocument.SaveAs2(fileName, f);

        }

        public void _RozbijDokumentNaOsobnePliki()
        {
        }
    }

}
