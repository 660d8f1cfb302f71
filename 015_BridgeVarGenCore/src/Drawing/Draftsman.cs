/*
 * Turns lists of drawable items into WPF shapes and labels on a Canvas, records each created
 * element in a CDM collection, and can then fit such a canvas inside a base canvas.
 * DodajObiektyNaCanvas walks each item list in a fixed order, builds the matching Shape or Label,
 * sets its style, z-order and position, adds it to the canvas and wraps it in a CDMObiekt. Arcs
 * are built through DrawArc, which also adds the path to the canvas itself.
 * WysrodkujOrazSkalujMyCanvasa measures the laid-out children of myCanvas, moves myCanvas so their
 * bounding box is centred in baseCanvas, and scales it so the box fits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using LC_CDM;
using LC_Szkicowniki;
using Vector = System.Windows.Vector;

namespace BridgeVarGen.Core.Drawing;

/// <summary>
/// Holds no state; every method works only on the arguments passed to it.
/// </summary>
public static class Draftsman
{
    /// <summary>
    /// A null ElemDoNar draws nothing. Elements are appended to myCanvas.Children in list order:
    /// polygons, lines, polylines, circles, arcs, three kinds of point labels, then text labels.
    /// The z-index set on each element decides how they stack. Each element is wrapped in a
    /// CDMObiekt tagged with its kind ("Polygon", "Line", "Polyline", "Circle", "Luk" or "Label")
    /// and added to kolekcjaObjNaCanvas, so the collection and the canvas grow together.
    /// TBcanvasHandler is used only for editable point labels.
    /// </summary>
    public static void DodajObiektyNaCanvas(CDMKolekcjaObiektowNarysowanych kolekcjaObjNaCanvas, ElementyDoNarysowania ElemDoNar, Canvas myCanvas,
           TBEventHandlers TBcanvasHandler = null)
    {
        if (ElemDoNar != null)
        {
            foreach (var pol in ElemDoNar.listaPoligonow)
            {
                var poly = new System.Windows.Shapes.Polygon();

                poly.Points = pol.PC;
                // Chart polygons get a brush that Options.DajVisualBrushObc builds from the fill
                // colour; other polygons use the fill colour directly.
                if (pol.czyJestWykresem)
                {
                    poly.Fill = Options.DajVisualBrushObc(pol.kolorWypelnienia);
                }
                else poly.Fill = pol.kolorWypelnienia;

                poly.Stroke = pol.kolorObrysu;
                poly.StrokeThickness = pol.grubosc;
                poly.HorizontalAlignment = HorizontalAlignment.Left;
                poly.VerticalAlignment = VerticalAlignment.Top;
                poly.Opacity = pol.przezroczystosc;
                System.Windows.Controls.Panel.SetZIndex(poly, pol.ZIndex);
                myCanvas.Children.Add(poly);
                var CDMobject = new CDMObiekt("Polygon", poly);

                // The DWG flag is copied only for polygons; other objects keep whatever CDMObiekt
                // sets by itself.
                CDMobject.czyRysPoligonWDWG = pol.czyDoDWG;

                kolekcjaObjNaCanvas.Add(CDMobject);
            }

            // An exception inside this loop shows its message and abandons the remaining lines,
            // while the lists after it are still drawn; the polyline loop below behaves the same
            // way.
            try
            {
                foreach (var lin in ElemDoNar.listaLinii)
                {
                    var line = new System.Windows.Shapes.Line();
                    line.X1 = lin.X1;
                    line.Y1 = lin.Y1;
                    line.X2 = lin.X2;
                    line.Y2 = lin.Y2;
                    line.HorizontalAlignment = HorizontalAlignment.Left;
                    line.VerticalAlignment = VerticalAlignment.Top;
                    line.Stroke = lin.kolor;
                    line.StrokeThickness = lin.grubosc;
                    line.Opacity = lin.przezroczystosc;
                    System.Windows.Controls.Panel.SetZIndex(line, lin.ZIndex);
                    myCanvas.Children.Add(line);

                    var CDMobject = new CDMObiekt("Line", line); kolekcjaObjNaCanvas.Add(CDMobject);
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }

            try
            {
                foreach (var lin in ElemDoNar.listaPolilinii)
                {
                    var linet = new System.Windows.Shapes.Polyline();
                    linet.Points = lin.PC;
                    linet.Stroke = lin.kolor;
                    linet.StrokeThickness = lin.grubosc;
                    linet.Opacity = lin.przezroczystosc;
                    linet.HorizontalAlignment = HorizontalAlignment.Left;
                    linet.VerticalAlignment = VerticalAlignment.Top;
                    System.Windows.Controls.Panel.SetZIndex(linet, lin.ZIndex);
                    myCanvas.Children.Add(linet);

                    var CDMobject = new CDMObiekt("Polyline", linet);
                    kolekcjaObjNaCanvas.Add(CDMobject);
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }

            foreach (var cir in ElemDoNar.listaCircle)
            {
                var circle = new System.Windows.Shapes.Ellipse();
                // An Ellipse is sized by its bounding box, so the diameter is 2R and the top-left
                // corner sits at the centre minus R. For example, X1 = 100, Y1 = 50 and R = 10
                // give a 20 by 20 ellipse at left 90, top 40, centred on (100, 50).
                circle.Width = cir.R * 2;
                circle.Height = cir.R * 2;
                circle.HorizontalAlignment = HorizontalAlignment.Left;
                circle.VerticalAlignment = VerticalAlignment.Top;
                circle.Stroke = cir.kolorObrysu;
                circle.Fill = cir.kolorWypelnienia;

                circle.StrokeThickness = cir.grubosc;
                circle.Opacity = cir.przezroczystosc;
                System.Windows.Controls.Panel.SetZIndex(circle, cir.ZIndex);
                myCanvas.Children.Add(circle);

                System.Windows.Controls.Canvas.SetLeft(circle, cir.X1 - cir.R);
                System.Windows.Controls.Canvas.SetTop(circle, cir.Y1 - cir.R);
                var CDMobject = new CDMObiekt("Circle", circle); kolekcjaObjNaCanvas.Add(CDMobject);
            }

            foreach (var luk in ElemDoNar.listaLukow)
            {
                Vector center = new Vector(luk.x, luk.y);
                var DUGA = new System.Windows.Shapes.Path();
                // DrawArc already adds the path to myCanvas, so this loop does not add it again.
                // The stroke set next replaces DrawArc's black 2-pixel default. No z-index is set
                // for arcs.
                DrawArc(ref DUGA, center, luk.radius, luk.start_angle, luk.end_angle, myCanvas, luk.lukDir);
                DUGA.Stroke = luk.kolor;
                DUGA.StrokeThickness = luk.grubosc;
                DUGA.Opacity = 1.0;

                var CDMobject = new CDMObiekt("Luk", DUGA);
                kolekcjaObjNaCanvas.Add(CDMobject);
            }

            foreach (var label in ElemDoNar.listaPunktow)
            {
                // An empty variable name drops the separator, so the label shows only the value;
                // otherwise it reads "name = value".
                string przecinek = label.nazwaZmiennej == "" ? "" : " = ";

                var myLabel = new System.Windows.Controls.Label()
                {
                    Content = label.nazwaZmiennej + przecinek + label.wartosc,

                    HorizontalContentAlignment = HorizontalAlignment.Left,
                    VerticalContentAlignment = VerticalAlignment.Top,
                    Foreground = label.kolor,
                    BorderBrush = label.kolor,
                    BorderThickness = new Thickness(0.5),
                    Opacity = label.opacity,
                    FontSize = label.fontSize,
                    Background = label.czyDoEdycji ? Options.kolorAktywnegoTB : Options.kolorNieaktywnegoTB,
                    Padding = new Thickness(2, 2, 2, 2),
                };
                System.Windows.Controls.Panel.SetZIndex(myLabel, label.ZIndex);
                myCanvas.Children.Add(myLabel);

                // Only editable labels react to mouse clicks, and only when a handler object was
                // passed.
                if (label.czyDoEdycji)
                {
                    if (TBcanvasHandler != null) myLabel.AddHandler(UIElement.MouseDownEvent, new RoutedEventHandler(TBcanvasHandler.LabelClick));
                }

                // Setting Name throws for strings that are not valid identifiers, such as ones
                // containing spaces; such labels are simply left unnamed.
                try
                {
                    myLabel.Name = label.nazwaZmiennej;
                }
                catch { }
                myLabel.Width = label.labW;
                myLabel.Height = label.labH;

                // Offsets are fractions of the label's own size. With labW = 60 and kierPrzesB =
                // -0.5, the left edge is 30 left of X, which centres the label horizontally on the
                // point.
                double x = label.X + label.kierPrzesB * myLabel.Width;
                double y = label.Y + label.kierPrzesH * myLabel.Height;
                System.Windows.Controls.Canvas.SetLeft(myLabel, x);
                System.Windows.Controls.Canvas.SetTop(myLabel, y);

                var CDMobject = new CDMObiekt("Label", myLabel);
                kolekcjaObjNaCanvas.Add(CDMobject);
            }

            foreach (var label in ElemDoNar.listaPunktow2)
            {
                var myLabel = new System.Windows.Controls.Label()
                {
                    Content = label.tekst,

                    HorizontalContentAlignment = HorizontalAlignment.Left,
                    VerticalContentAlignment = VerticalAlignment.Top,
                    Foreground = label.kolor,
                    FontSize = label.fontSize,
                    Background = System.Windows.Media.Brushes.Gray,
                    Opacity = 0.7,
                    Padding = new Thickness(0, 0, 0, 0),
                };
                System.Windows.Controls.Panel.SetZIndex(myLabel, label.ZIndex);
                myCanvas.Children.Add(myLabel);

                // NaN width and height let the label size itself to its text, so the offsets below
                // are counted in font sizes instead of label sizes. For example, fontSize 12 with
                // kierPrzesH = -1 lifts the label by 12.
                myLabel.Width = Double.NaN;
                myLabel.Height = Double.NaN;

                double x = label.X + label.kierPrzesB * label.fontSize;
                double y = label.Y + label.kierPrzesH * label.fontSize;
                System.Windows.Controls.Canvas.SetLeft(myLabel, x);
                System.Windows.Controls.Canvas.SetTop(myLabel, y);

                var CDMobject = new CDMObiekt("Label", myLabel);
                kolekcjaObjNaCanvas.Add(CDMobject);
            }

            foreach (var label in ElemDoNar.listaPunktow3)
            {
                // The content reads name, optional text, " = ", value, then the forced unit text
                // held in tt.
                string tt = label.narzuconaJednostkaOpcj;

                var myLabel = new System.Windows.Controls.Label()
                {
                    Content = label.nazwaObc + label.tekstOpcjonalny + " = " + label.wartosc + tt,

                    HorizontalContentAlignment = HorizontalAlignment.Left,
                    VerticalContentAlignment = VerticalAlignment.Top,
                    Foreground = label.kolorTekstu,
                    BorderBrush = Brushes.Transparent,
                    Opacity = 0.6,
                    FontSize = label.fontSize,
                    Background = label.kolorTla,
                    Padding = new Thickness(0, 0, 0, 0),
                };
                System.Windows.Controls.Panel.SetZIndex(myLabel, label.ZIndex);
                myCanvas.Children.Add(myLabel);

                //pomiar wielkości labela, nie potrzeba poniżej parametrów wysokosci i dł. 
                //Trzeba tu wymiary label-a uzyskać bez określania długoci i szer.  
                myLabel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));   // to all remaining space
                // Measuring with unbounded space makes DesiredSize the natural size of the text,
                // and it is available before any layout pass.
                Size desiredSize = myLabel.DesiredSize;

                // The horizontal offset is a plain distance, while the vertical offset is a
                // multiple of the measured height; kierPrzesH = -1 puts the label's bottom edge on
                // Y.
                double x = label.X + label.kierPrzesB;
                double y = label.Y + label.kierPrzesH * desiredSize.Height;
                System.Windows.Controls.Canvas.SetLeft(myLabel, x);
                System.Windows.Controls.Canvas.SetTop(myLabel, y);

                var CDMobject = new CDMObiekt("Label", myLabel);
                kolekcjaObjNaCanvas.Add(CDMobject);
            }

            foreach (var Attrlabel in ElemDoNar.listaTekstow)
            {
                // Text labels carry their own size, alignment and frame, and are placed at X and Y
                // without any offset.
                var myLabel = new System.Windows.Controls.Label()
                {
                    Content = Attrlabel.tekst,

                   HorizontalContentAlignment = Attrlabel.HorizontalAlignment,
                   VerticalContentAlignment = Attrlabel.VerticalAlignment,
                   Width = Attrlabel.B,
                   Height = Attrlabel.H,
                   Foreground = Attrlabel.kolorTekstu,
                   BorderBrush = Attrlabel.kolorRamki,
                   BorderThickness = new Thickness(Attrlabel.grRamki, Attrlabel.grRamki, Attrlabel.grRamki, Attrlabel.grRamki),
                       Background = Attrlabel.kolorTla,
                   Opacity = Attrlabel.Opacity,
                   FontSize = Attrlabel.fontSize,
                };
                // Luz becomes equal padding on all four sides, between the border and the text.
                myLabel.Padding = new Thickness(Attrlabel.Luz, Attrlabel.Luz, Attrlabel.Luz, Attrlabel.Luz);

                System.Windows.Controls.Canvas.SetLeft(myLabel, Attrlabel.X);
                System.Windows.Controls.Canvas.SetTop(myLabel, Attrlabel.Y);
                System.Windows.Controls.Panel.SetZIndex(myLabel, Attrlabel.ZIndex);
                myCanvas.Children.Add(myLabel);

                System.Windows.Controls.Canvas.SetLeft(myLabel, Attrlabel.X);
                System.Windows.Controls.Canvas.SetTop(myLabel, Attrlabel.Y);

                var CDMobject = new CDMObiekt("Label", myLabel);
                kolekcjaObjNaCanvas.Add(CDMobject);
            }
        }
    }

    /// <summary>
    /// Angles are in radians. Luk is passed by ref, but only its properties are changed. The path
    /// is added to canvas here, so callers must not add it a second time.
    /// </summary>
    public static void DrawArc(ref Path Luk,
                 Vector center, double radius,
                 double start_angle, double end_angle,
                 Canvas canvas, SweepDirection archDir = SweepDirection.Counterclockwise)
    {
        Luk.Stroke = Brushes.Black;
        Luk.StrokeThickness = 2;
        // The path sits at the canvas origin, so the arc's geometry coordinates are canvas
        // coordinates.
        Canvas.SetLeft(Luk, 0);
        Canvas.SetTop(Luk, 0);


        // Convert the angles to [0, 2 * PI) radians.
        start_angle = (start_angle % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);
        // The double modulo is needed because C# % keeps the sign of the dividend. For -π/2, the
        // first % leaves -π/2, adding 2π gives 3π/2, and the second % leaves values already in
        // range unchanged.
        end_angle = (end_angle % (2 * Math.PI) + 2 * Math.PI) % (2 * Math.PI);

        // After this step start_angle is never greater than end_angle. The direction still comes
        // only from archDir, so which side of the circle gets drawn depends on the caller's
        // lukDir.
        if (end_angle < start_angle)
        {
            //dodanie pełnego kąta do kąta końcowego gdy kąt końcowy jest mniejszy od początkowego  
            end_angle += 2 * Math.PI;
        }
        // Example: start 5.5 and end 0.5 become end 6.783 after the wrap, so angle is about 1.283.
        // Equal start and end angles give angle 0 and end points that coincide.
        double angle = end_angle - start_angle;
        PathGeometry geom = new PathGeometry();
        PathFigure fig1 = new PathFigure();

        ArcSegment aSeg = new ArcSegment();
        // IsLargeArc follows the span swept in archDir, so the arc stays on the circle round
        // center. With Y pointing down, Clockwise runs the way the angles grow and sweeps the
        // angle computed above; Counterclockwise sweeps the rest of the circle.
        aSeg.IsLargeArc = archDir == SweepDirection.Clockwise ? angle > Math.PI : angle < Math.PI;

        double XX1 = 0, YY1 = 0;
        // Polar fills the ref outputs with the point at start_angle and radius from center; the
        // second call gives the end point the same way.
        LC_CDM.CDM.Polar(center.X, center.Y, start_angle, radius, ref XX1, ref YY1);
        fig1.StartPoint = new Point(XX1, YY1);
        double XX2 = 0, YY2 = 0;
        LC_CDM.CDM.Polar(center.X, center.Y, end_angle, radius, ref XX2, ref YY2);
        aSeg.Point = new Point(XX2, YY2);

        // Equal radii make the segment a circular arc of the given radius.
        aSeg.Size = new Size(radius, radius);

        //Kierunek rysowania luku - ma znaczenie przy uzyskaniu SweepDirection Counterclockwise lub Clockwise
        aSeg.SweepDirection = archDir;

        fig1.Segments.Add(aSeg);
        geom.Figures.Add(fig1);
        Luk.Data = geom;
        canvas.Children.Add(Luk);

    }

    //myCanvas przekazywany jako obiekt od zew. systemu. W moim razie przekazany myCanvas powinien zawierać elementy, np. window
    public static void WysrodkujOrazSkalujMyCanvasa(Canvas myCanvas, Canvas baseCanvas, bool initialOffset = true, bool withInitial = false)
    {

        // Does nothing unless initialOffset is true. myCanvas needs Canvas.Left and Canvas.Top
        // set, because unset values read as NaN and carry into the new position. withInitial
        // widens the set of child kinds that are measured by their Canvas.Left and Canvas.Top.
        if (initialOffset)
        {

            // Resetting to identity keeps earlier scaling out of the measurements below, and it
            // makes tr2 an identity matrix.
            myCanvas.RenderTransform = new MatrixTransform();

            // UpdateLayout forces a layout pass so that ActualWidth, ActualHeight and the
            // children's bounds are current.
            myCanvas.UpdateLayout(); baseCanvas.UpdateLayout();

            //Bracket variables  
            double ymin = 10000000, ymax = -10000000, xmin = 10000000, xmax = -10000000;

            //Iterate through children in myCanvas
            //określenie górnego prawego rogu i dolnego lewego w ktorym zawarte są elementy w odniesieniu do całego myCanvas 
            if (myCanvas.Children.Count > 0)
                foreach (FrameworkElement myShape in myCanvas.Children)
                {
                    // The foreach casts each child to FrameworkElement, so any other child type
                    // throws. TextBoxes are never counted.
                    if (myShape is TextBox)
                    {
                        continue;
                    }
                    var tr = myShape.TransformToAncestor(myCanvas);

                    // Bounds are in the child's own coordinate space. For shapes drawn at the
                    // canvas origin, that equals myCanvas coordinates.
                    Rect descendantBounds = VisualTreeHelper.GetDescendantBounds(myShape);

                    if (descendantBounds.Size.Height == 0 || (descendantBounds.Size.Width == 0))
                    {
                        continue;
                    }
                    //Zabezpieczenie na wypadek jeżeli któryś wyróżnia się rozmiarem myCanvas za bardzo    
                    if (myShape.ActualHeight > myCanvas.ActualHeight || myShape.ActualWidth > myCanvas.ActualWidth)
                    {
                        continue;
                    }

                    // Labels and ellipses are placed with Canvas.Left and Canvas.Top, and so are
                    // images, polylines and rectangles when withInitial is true. Their box is that
                    // position plus the size of their bounds. Every other child is measured by its
                    // bounds alone.
                    if (withInitial && (myShape is Label || myShape is Ellipse || myShape is TextBox || myShape is System.Windows.Controls.Image || myShape is Polyline || myShape is Rectangle) ||
                            !withInitial && (myShape is Label || myShape is Ellipse || myShape is TextBox))
                    {
                        // An unset Canvas.Top or Canvas.Left reads as NaN, so every comparison
                        // below is false and the child adds nothing to the box.
                        var originalTop = (double)myShape.GetValue(Canvas.TopProperty);
                        var originalLeft = (double)myShape.GetValue(Canvas.LeftProperty);


                        //Tak dziala pomiar w celu sprawdzenia czy myShape znajduje się w obrębie myCanvas 
                        double bottom = descendantBounds.Size.Height + originalTop;
                        double right = descendantBounds.Size.Width + originalLeft;


                        // Only children lying wholly inside the actual area of myCanvas widen the
                        // box.
                        if (originalTop <= myCanvas.ActualHeight && bottom <= myCanvas.ActualHeight && originalLeft <= myCanvas.ActualWidth && right <= myCanvas.ActualWidth)
                        {

                            if (bottom > ymax)
                            {
                                ymax = bottom; //lower left
                            }

                            if (originalTop < ymin)
                            {
                                ymin = originalTop;
                            }

                            if (right > xmax)
                            {
                                xmax = right; //lower left
                            }
                            if (originalLeft < xmin)
                            {
                                xmin = originalLeft;
                            }
                        }
                    } 
                    else
                    {
                        // Uses the descendant bounds directly, relying on these shapes having no
                        // Left or Top offset, as the polygons, lines and arcs drawn by this class
                        // have.
                        if (!descendantBounds.IsEmpty)
                        {

                                if (descendantBounds.Bottom > ymax)
                                {
                                    ymax = descendantBounds.Bottom; //lower left
                                }

                                if (descendantBounds.Top < ymin)
                                {
                                    ymin = descendantBounds.Top;
                                }

                                if (descendantBounds.Right > xmax)
                                {
                                    xmax = descendantBounds.Right; //lower left
                                }
                                if (descendantBounds.Left < xmin)
                                {
                                    xmin = descendantBounds.Left;
                                }
                            
                        }
                    }

                }

            // The target is the centre of baseCanvas in its own coordinates.
            var halfWidth = baseCanvas.ActualWidth / 2;
            var halfHeight = baseCanvas.ActualHeight / 2;

            var baseCenter = new Point(halfWidth, halfHeight);

            // The box corners are mapped from myCanvas into baseCanvas, so the centre below takes
            // the current position of myCanvas into account.
            var topLeft = myCanvas.TranslatePoint(new Point(xmin, ymin), baseCanvas);
            var bottomRight = myCanvas.TranslatePoint(new Point(xmax, ymax), baseCanvas);
            var myCenter = new Point(topLeft.X + (bottomRight.X - topLeft.X) / 2, topLeft.Y + (bottomRight.Y - topLeft.Y) / 2);

            var left = Canvas.GetLeft(myCanvas);
            var top = Canvas.GetTop(myCanvas);

            // Example: an 800 by 600 baseCanvas has its centre at (400, 300). A content centre at
            // (250, 200) gives a shift of (150, 100), which is added to the Left and Top of
            // myCanvas.
            var difference = new Point(baseCenter.X - myCenter.X, baseCenter.Y - myCenter.Y);

            //********************Centering
            Canvas.SetLeft(myCanvas, left + difference.X);
            Canvas.SetTop(myCanvas, top + difference.Y);


            // tr2 is the identity set earlier, because nothing changes the transform in between.
            var tr2 = myCanvas.RenderTransform.Value;

            //The values of this index point for horizontal and vertical

            var scalPointX = xmin + (xmax - xmin) / 2;
            var scalPointY = ymin + (ymax - ymin) / 2;

            // Each ratio tells how much the content could grow in one direction to fill
            // baseCanvas.
            var scalCoefX = baseCanvas.ActualWidth / (xmax - xmin);
            var scalCoefY = baseCanvas.ActualHeight / (ymax - ymin);

            double scalCoef = 1;

            // The smaller ratio wins so that both directions fit. An 800 by 600 base around
            // content of 400 by 100 gives ratios 2 and 6, so 2 is chosen, and the 0.95 margin
            // below makes it 1.9.
            if (scalCoefX > scalCoefY) scalCoef = scalCoefY;
            else if (scalCoefX < scalCoefY) scalCoef = scalCoefX;
            else if (scalCoefX == scalCoefY) scalCoef = scalCoefX;

            //minimalizacja z przeskalowaniem mycanvas o zakladany wspolczynnik 
            scalCoef *= 0.95;

            // Prepending applies the scale in the local coordinates of myCanvas. ScaleAt keeps the
            // box centre (scalPointX, scalPointY) in place, and that centre was just moved onto
            // the centre of baseCanvas.
            tr2.ScaleAtPrepend(scalCoef, scalCoef, scalPointX, scalPointY);

            // A new MatrixTransform is assigned because Matrix is a struct, so changing tr2 alone
            // does not affect the canvas.
            myCanvas.RenderTransform = new MatrixTransform(tr2);

        }
    }
}
