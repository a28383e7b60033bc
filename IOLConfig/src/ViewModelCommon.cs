using DevExpress.Mvvm;

namespace IOLConfig
{
    /// <summary>
    /// Base of the program's view models. The dialog result and the update fields are written by
    /// one view model and read by another, so they are shared.
    /// </summary>
    public class ViewModelCommon : ViewModelBase
    {
        protected static string _dialogResult = "";
        protected static string _curVersion = "";
        protected static string _newVersion = "";
        protected static string _updatePath = "";
        protected bool _newUpdate;

        public ViewModelCommon()
        {
        }
    }
}
