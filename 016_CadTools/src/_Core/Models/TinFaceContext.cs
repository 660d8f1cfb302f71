using CadTools.Core.Models;

namespace CadTools._Core.Models
{
    /// <summary>
    /// Reprezentuje pojedynczy trójkąt TIN wraz z kontekstem przed i po modyfikacji.
    /// Umożliwia powiązanie oryginalnej geometrii z edytowaną wersją.
    /// </summary>
    public class TinFaceContext
    {
        /// <summary>
        /// Oryginalny trójkąt TIN przed modyfikacjami (np. przed przesunięciem wierzchołków).
        /// </summary>
        public TinFaceData Original { get; set; }

        /// <summary>
        /// Zmodyfikowany trójkąt TIN po operacjach edycyjnych (np. aktualizacja wierzchołków drogi).
        /// </summary>
        public EditableTinFace Editable { get; set; }
    }
}
