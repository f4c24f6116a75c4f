using System.Windows;

namespace ConfigurationManager.Interface
{
    /// <summary>
    /// Opens the window registered for a view model, owned by the window of another view model.
    /// </summary>
    public interface IDialogService
    {
        bool? ShowDialog(object ownerViewModel, object viewModel);
        void Show(object ownerViewModel, object viewModel);
        Window ShowWindow(object ownerViewModel, object viewModel);
        Window GetViewFromViewModel(object viewModel);
    }

    /// <summary>
    /// The main window's view model; dialogs that have no other owner take it.
    /// </summary>
    public interface IMainWindowViewModel
    {
    }
}
