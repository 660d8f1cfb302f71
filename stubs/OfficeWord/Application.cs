// Stand-in for the Word application (Microsoft.Office.Interop.Word.Application), a host program that can't be
// had here: `new Application()` starts an in-memory Word that holds documents, a selection, caption labels and
// list galleries, and Quit ends it. Showing it (Visible = true) writes each open document's text, as Save does,
// to "<document name>.txt" in the temp folder, where it can be read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        internal bool Ended;
        internal List<Ch> Clipboard = new List<Ch>();

        public Application()
        {
            Documents = new Documents(this);
        }

        public WdAlertLevel DisplayAlerts { get; set; }
        public MsoAutomationSecurity AutomationSecurity { get; set; }
        public WdWindowState WindowState { get; set; }
        bool visible;

        public bool Visible
        {
            get => visible;
            set
            {
                visible = value;
                if (value)
                    foreach (Document doc in Documents.List)
                        File.WriteAllText(Path.Combine(Path.GetTempPath(), doc.Name + ".txt"), doc.Write(), Encoding.UTF8);
            }
        }
        public Documents Documents { get; }
        public Selection Selection { get; internal set; }
        public CaptionLabels CaptionLabels { get; } = new CaptionLabels();
        public ListGalleries ListGalleries { get; } = new ListGalleries();

        public Document ActiveDocument => Documents.Active ?? throw new InvalidOperationException("Brak otwartego dokumentu");

        /// <summary>Closes every document (saving them only when asked) and ends this Word.</summary>
        public void Quit(object SaveChanges = null)
        {
            foreach (Document doc in Documents.List.ToArray()) doc.Close(SaveChanges);
            Ended = true;
        }
    }

    public class Documents
    {
        readonly Application app;
        internal readonly List<Document> List = new List<Document>();
        internal Document Active;
        int untitled;

        internal Documents(Application app) { this.app = app; }

        /// <summary>A new blank document, or one that starts from a template file's text.</summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible) => Add(Template);

        public Document Add(object Template = null)
        {
            Document doc = New();
            if (Template is string path) doc.Main.Load(File.ReadAllText(path));
            return doc;
        }

        public Document Open(string FileName, bool ReadOnly = false)
        {
            Document doc = New();
            doc.Main.Load(File.ReadAllText(FileName));
            doc.FullName = FileName;
            doc.ReadOnly = ReadOnly;
            return doc;
        }

        Document New()
        {
            if (app.Ended) throw new InvalidOperationException("Word został zamknięty");
            var doc = new Document(app) { Untitled = "Dokument" + ++untitled };
            List.Add(doc);
            Active = doc;
            doc.Range(0, 0).Select();
            return doc;
        }
    }

    public class CaptionLabels
    {
        internal readonly List<string> Names = new List<string> { "Rysunek", "Tabela" };

        public void Add(string Name)
        {
            if (!Names.Contains(Name)) Names.Add(Name);
        }
    }

    public class ListGalleries
    {
        public ListGallery this[WdListGalleryType Index] => new ListGallery();
    }

    public class ListGallery
    {
        public ListTemplates ListTemplates => new ListTemplates();
    }

    public class ListTemplates
    {
        static readonly ListTemplate bullets = new ListTemplate();

        public ListTemplate this[int Index] => bullets;
    }

    /// <summary>A bulleted list format; its paragraphs are written with a bullet.</summary>
    public class ListTemplate
    {
    }
}
