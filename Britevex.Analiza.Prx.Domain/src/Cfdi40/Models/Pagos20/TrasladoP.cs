using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Pagos20;
/// <summary>
/// Clase que implementa el nodo de los traslados de impuestos hechos por la operación
/// que se le paga a un cliente; siendo esos impuestos a favor de la empresa emisora
/// del recibo de complemento de pago.
/// </summary>
public class TrasladoP {

    /// <summary>
    /// Atributo: Requerido.  De uso exclusivo del SAT.
    /// 
    /// Un cálculo basado en la tasa o cuota arrojando un monto de impuesto que la empresa
    /// emisora del recibo ha trasladado derivado del pago recibido.
    /// </summary>
    public decimal BaseP { get; private set; }

    /// <summary>
    /// Atributo: Requerido. De uso exclusivo del SAT.
    /// 
    /// Importe.
    /// </summary>
    public decimal? ImporteP { get; private set; }

    /// <summary>
    /// Atributo: Requerido.  De uso exclusivo del SAT.
    /// 
    /// Elemento utilizado para expresar la clave del tipo de factor que aplica a la 
    /// base del impuesto. Concepto en donde se determina la cantidad a la que aplica 
    /// la tasa, un porcentaje o la cuota que disminuye a la base del impuesto y que 
    /// da lugar al IVA u otro impuesto.
    /// 
    /// Valores de catálogo: Tasa/Cuota/Exento
    /// </summary>
    public string TipoFactorP { get; private set; }

    /// <summary>
    /// Atributo: Condicional. De uso exclusivo del SAT.
    /// 
    /// Elemento utilizado para expresar el valor de la tasa o cuota del impuesto y que 
    /// determina el tipo factor. Concepto en donde se determina la tasa o cuota que 
    /// sirve para obtener el impuesto. Las formas de determinación del impuesto 
    /// están limitadas a la tasa (porcentaje sobre la base) o cuota (importe que aplica 
    /// por unidad de medida).
    /// </summary>
    public decimal? TasaOCuotaP { get; private set; }

    /// <summary>
    /// Atributo: Requerido.  De uso exclusivo del SAT.
    /// 
    /// Elemento utilizado para expresar la clave del impuesto que genera el concepto 
    /// facturado. Concepto del tipo de impuesto X, en donde:
    /// 
    /// * 001 es ISR
    /// * 002 es IVA
    /// * 003 es IEPS.
    /// </summary>
    public string ImpuestoP { get; private set; }

    /// <summary>
    /// Constructor de la clase 'TrasladoP'.
    /// </summary>
    /// <param name="nodoTrasladoP">Un nodo 'TrasladoP' contenido de un recibo de pago.</param>
    public TrasladoP(dynamic nodoTrasladoP) {

        // Si el nodo es nulo, no se hace nada...
        if (nodoTrasladoP == null) return;

        decimal.TryParse(
            nodoTrasladoP["BaseP"].Value, NumberStyles.Number, CultureInfo.InvariantCulture,
            out decimal basep
        );

        // Si no viene la tasa o cuota (exento de impuestos) se toma como cero.
        decimal.TryParse(
            nodoTrasladoP["TasaOCuotaP"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture,
            out decimal tasaOcuotap
        );

        decimal.TryParse(
            nodoTrasladoP["ImporteP"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture,
            out decimal importep
        );

        BaseP = basep;

        ImpuestoP = (string)(nodoTrasladoP["ImpuestoP"]?.Value ?? string.Empty);
        TipoFactorP = (string)(nodoTrasladoP["TipoFactorP"]?.Value ?? string.Empty);

        TasaOCuotaP = tasaOcuotap;
        ImporteP = importep;
    }
}
