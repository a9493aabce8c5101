/*
 * Declares the reporting contract the migration uses for step text, outcome messages, percentage
 * progress, user confirmation and a final success or cancellation notice.
 */
using System;

namespace Britevex.Analiza.Migracion
{
    /// <summary>
    /// Lo que notifica el instalador durante la migración: pasos, avisos, errores, progreso y
    /// confirmaciones del usuario.
    /// </summary>
    public interface IInforme
    {
        void Paso(string texto);
        void RetenerPaso(TimeSpan minimoDesdeElPaso);
        void Ok(string texto);
        void Aviso(string texto);
        void Error(string texto);
        void Progreso(int porcentaje);

        /// <summary>
        /// Pregunta al usuario si se procede; devuelve <c>true</c> si acepta.
        /// </summary>
        bool Confirmar(string mensaje);

        /// <summary>
        /// CederPantalla and RecuperarPantalla form a pair, but the interface itself enforces no
        /// call order.
        /// </summary>
        void CederPantalla();

        void RecuperarPantalla();

        void Fin(bool exito, string mensaje);
        void Cancelado(string mensaje);
    }
}
