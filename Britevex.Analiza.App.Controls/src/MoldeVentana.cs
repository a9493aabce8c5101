/*
 * The templates a VentanaTarjeta can take; Tarjeta is the default one.
 */
namespace Britevex.Analiza.App.Controls;

public enum MoldeVentana
{
    Tarjeta
}
