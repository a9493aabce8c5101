/*
 * Finds an open, visible window of a given type, and brings a window forward by un-minimizing it
 * and activating it while it is temporarily topmost.
 */
using System.Linq;
using System.Windows;

namespace Britevex.Analiza.App.Controls;

public static class VentanaUnica
{
    // Devuelve la primera ventana visible de tipo T si existe; null si no.
    public static T? Abierta<T>() where T : Window
    {
        Application? app = Application.Current;
        // Application.Current is null when no WPF Application object exists, so there is nothing
        // to search.
        if (app is null) return null;
        return app.Windows.OfType<T>()
                  .FirstOrDefault(ventana => ventana.IsVisible);
    }

    // Trae la ventana al frente incluso si está minimizada y restaura
    // después el valor previo de Topmost.
    public static void TraerAlFrente(this Window ventana)
    {
        if (ventana.WindowState == WindowState.Minimized)
            ventana.WindowState = WindowState.Normal;

        // Saving Topmost first means a window that was already topmost stays that way afterwards.
        bool previo = ventana.Topmost;
        ventana.Topmost = true;
        ventana.Activate();
        ventana.Topmost = previo;
    }
}
