using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace LC_CDM
{
    /// <summary>One element drawn on a Canvas, with the kind it was drawn as ("Polygon", "Line", "Label"...).</summary>
    public class CDMObiekt
    {
        public CDMObiekt(string typ, UIElement element)
        {
            Typ = typ;
            Element = element;
        }

        public string Typ { get; }
        public UIElement Element { get; }
        public bool czyRysPoligonWDWG { get; set; }
    }

    /// <summary>The elements put on a Canvas by one drawing pass, so that the next pass can take them off.</summary>
    public class CDMKolekcjaObiektowNarysowanych
    {
        public List<CDMObiekt> ListaObiektow { get; } = new List<CDMObiekt>();

        public void Add(CDMObiekt o) => ListaObiektow.Add(o);

        /// <summary>Removes every tracked element from the canvas and empties the list.</summary>
        public void Usun(Canvas canvas)
        {
            if (canvas != null)
                foreach (var o in ListaObiektow)
                    if (o?.Element != null) canvas.Children.Remove(o.Element);
            ListaObiektow.Clear();
        }
    }
}
