/*
 * Holds a fixed permission-denied message, set once in the constructor and exposed for binding
 * through the generated AuditorMessage property.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Britevex.Analiza.App.MVVM.ViewModels
{
    public partial class AuditorViewModel : ObservableObject
    {

        [ObservableProperty]
        private string _auditorMessage;

        public AuditorViewModel()
        {
            AuditorMessage = "No tienes permisos suficientes para realizar esta acción. Si crees que esto es un error, por favor contacta al administrador del sistema para más información.";
        }

    }
    
}
