// Stand-in for the GstarCAD .NET API (namespaces Gssoft.Gscad.ApplicationServices and .Core), part of
// a CAD host program: the open documents, each with its drawing database and command-line editor. The
// host (here the example or a test) opens a document and makes it the active one.
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.EditorInput;

namespace Gssoft.Gscad.ApplicationServices
{
    public class Document
    {
        public Document(Database database)
        {
            Database = database;
            Editor = new Editor();
        }

        public Database Database { get; }
        public Editor Editor { get; }
    }

    public class DocumentCollection
    {
        internal DocumentCollection() { }

        public Document MdiActiveDocument { get; set; }
    }
}

namespace Gssoft.Gscad.ApplicationServices.Core
{
    public static class Application
    {
        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();
    }
}
