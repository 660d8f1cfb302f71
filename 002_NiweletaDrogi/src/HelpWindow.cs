/*
 * Builds a fixed-size help dialog in code that shows a help bitmap loaded from the application's
 * packed resources, with an OK button below it that closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace NiweletaDrogi
{
    public class HelpWindow : Window
    {
        public HelpWindow()
        {
            // Ustawienia okna dialogowego
            Title = "Pomoc";
            Width = 400;
            Height = 500;
            // The dialog is centred on its owner only if the caller sets Owner before showing it.
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;

            // Tworzenie obrazu
            var image = new Image
            {
                Source = new BitmapImage(new System.Uri("pack://application:,,,/Resources/TrescPomocy.bmp")),
                Stretch = System.Windows.Media.Stretch.Uniform,
                Margin = new Thickness(10)
            };

            // Tworzenie przycisku OK
            var okButton = new Button
            {
                Content = "OK",
                Width = 80,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Center
            };
            // Close ends the dialog, and ShowDialog returns if that is how the caller opened it.
            okButton.Click += (s, e) => Close();

            // Układ i dodanie elementów
            var panel = new StackPanel();
            // The StackPanel places its children in the order they are added, so the image sits
            // above the button.
            panel.Children.Add(image);
            panel.Children.Add(okButton);

            Content = panel;
        }
    }

}
