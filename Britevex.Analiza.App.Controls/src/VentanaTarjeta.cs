/*
 * A WPF window exposing three dependency properties: a template choice, close-button visibility
 * and top-bar visibility. It closes on the standard close command and starts a drag on any left
 * press outside a button, text box or scroll bar. AbrirAlFrente keeps it topmost until its first
 * render, then activates it and releases topmost.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Britevex.Analiza.App.Controls;

/// <summary>
/// Ventana flotante con moldes (ancho + posición).
/// Se arrastra AGARRÁNDOLA (excepto sobre controles interactivos).
/// </summary>
public class VentanaTarjeta : Window
{
    /// <summary>
    /// Defaults to Tarjeta and has no change callback, so setting it runs no code in this class.
    /// </summary>
    public static readonly DependencyProperty MoldeProperty =
        DependencyProperty.Register(nameof(Molde), typeof(MoldeVentana), typeof(VentanaTarjeta), new PropertyMetadata(MoldeVentana.Tarjeta));

    public static readonly DependencyProperty MuestraCerrarProperty =
        DependencyProperty.Register(nameof(MuestraCerrar), typeof(bool), typeof(VentanaTarjeta), new PropertyMetadata(true));

    public static readonly DependencyProperty MuestraBarraSuperiorProperty =
        DependencyProperty.Register(nameof(MuestraBarraSuperior), typeof(bool), typeof(VentanaTarjeta), new PropertyMetadata(true));

    public MoldeVentana Molde { get => (MoldeVentana)GetValue(MoldeProperty); set => SetValue(MoldeProperty, value); }
    /// <summary>Indica si se muestra la X de cerrar.</summary>
    public bool MuestraCerrar { get => (bool)GetValue(MuestraCerrarProperty); set => SetValue(MuestraCerrarProperty, value); }
    /// <summary>Indica si se muestra la barra superior de la tarjeta.</summary>
    public bool MuestraBarraSuperior { get => (bool)GetValue(MuestraBarraSuperiorProperty); set => SetValue(MuestraBarraSuperiorProperty, value); }

    public VentanaTarjeta()
    {
        // Lets any element raising SystemCommands.CloseWindowCommand close the window without its
        // own handler.
        CommandBindings.Add(new CommandBinding(
            SystemCommands.CloseWindowCommand, (_, _) => Close()));
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        // Presses on interactive controls keep their normal behaviour instead of moving the
        // window.
        if (EsControlInteractivo(e.OriginalSource as DependencyObject)) return;
        // DragMove throws InvalidOperationException if the left button is already up, so that
        // press simply does nothing.
        try { DragMove(); } catch (InvalidOperationException) { }
    }

    private static bool EsControlInteractivo(DependencyObject? origen)
    {
        while (origen is not null)
        {
            if (origen is ButtonBase or TextBoxBase or ScrollBar) return true;
            // Non-visual elements have no visual parent, so the walk falls back to the logical
            // tree for them.
            origen = origen is Visual
                ? VisualTreeHelper.GetParent(origen)
                : LogicalTreeHelper.GetParent(origen);
        }
        return false;
    }

    /// <summary>Al abrir, la tarjeta pasa por delante de todo y suelta el fijado apenas
    /// ya está encima: se queda donde la dejen, sin quedarse pegada.</summary>
    public void AbrirAlFrente()
    {
        Topmost = true;
        // ContentRendered fires after the first render, so this only takes effect if called before
        // the window is shown.
        ContentRendered += SoltarTopmost;
    }

    private void SoltarTopmost(object? sender, EventArgs e)
    {
        // Detaching first makes the release happen once.
        ContentRendered -= SoltarTopmost;
        Activate();
        Topmost = false;
    }
}
