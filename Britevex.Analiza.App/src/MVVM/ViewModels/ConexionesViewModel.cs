/*
 * A screen model with no properties or behaviour of its own.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Britevex.Analiza.App.MVVM.ViewModels;

public class ConexionesViewModel : ObservableObject
{

}
