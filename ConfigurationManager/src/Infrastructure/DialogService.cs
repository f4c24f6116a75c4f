using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ConfigurationManager.Interface;

namespace ConfigurationManager.Infrastructure
{
    /// <summary>
    /// Keeps which window type shows which view model type. A window is made for each call, with
    /// the view model as its DataContext and the open window of the owner view model as its Owner.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly Dictionary<Type, Type> m_dicViewOfViewModel = new Dictionary<Type, Type>();

        public void Register(Type viewModelType, Type windowType)
        {
            m_dicViewOfViewModel[viewModelType] = windowType;
        }

        public bool? ShowDialog(object ownerViewModel, object viewModel)
        {
            return CreateWindow(ownerViewModel, viewModel).ShowDialog();
        }

        public void Show(object ownerViewModel, object viewModel)
        {
            CreateWindow(ownerViewModel, viewModel).Show();
        }

        public Window ShowWindow(object ownerViewModel, object viewModel)
        {
            Window window = CreateWindow(ownerViewModel, viewModel);
            window.Show();
            return window;
        }

        /// <summary>
        /// The open window whose DataContext is the view model, or whose content's is; null when
        /// none is open.
        /// </summary>
        public Window GetViewFromViewModel(object viewModel)
        {
            return Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext == viewModel ||
                (w.Content is FrameworkElement && ((FrameworkElement)w.Content).DataContext == viewModel));
        }

        private Window CreateWindow(object ownerViewModel, object viewModel)
        {
            // A view model with no window of its own is shown in a plain window around it.
            Type windowType;
            Window window = m_dicViewOfViewModel.TryGetValue(viewModel.GetType(), out windowType)
                ? (Window)Activator.CreateInstance(windowType)
                : new Window { Content = viewModel, SizeToContent = SizeToContent.WidthAndHeight };
            window.DataContext = viewModel;
            Window owner = GetViewFromViewModel(ownerViewModel) ?? Application.Current.MainWindow;
            if (owner != null && owner != window && owner.IsLoaded)
                window.Owner = owner;
            return window;
        }
    }
}
