/*
 * Builds the view for a view model by looking up the UserControl type mapped to the view model's
 * runtime type in WindowMapper, resolving that type from the DI container and setting the view
 * model as its DataContext.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Britevex.Analiza.App.Services.Abstractions;
using System.Windows.Controls;

namespace Britevex.Analiza.App.Services
{
    public class ViewManager : IViewManager
    {
        private readonly WindowMapper _windowMapper;
        private readonly IServiceProvider _provider;

        public ViewManager(WindowMapper windowMapper, IServiceProvider provider)
        {
            _windowMapper = windowMapper;
            _provider = provider;
        }

        /// <summary>
        /// Returns null only when the view model's type has no mapping, and the mapped type must be
        /// registered in the container as a UserControl.
        /// </summary>
        public UserControl? GetView(ObservableObject viewModel)
        {
            var viewType = _windowMapper.GetWindowTypeForViewModel(viewModel.GetType());

            if (viewType != null)
            {
                var view = _provider.GetService(viewType) as UserControl;
                view!.DataContext = viewModel;

                return view;
            }

            return null;
        }
    }
}
