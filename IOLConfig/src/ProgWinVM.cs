
/*
 * Bindable title and message for a progress window. Each setter raises a change notification whose
 * name string must match the property name, or bound text will not refresh.
 */
namespace IOLConfig
{
    public class ProgWinVM : ViewModelCommon
    {
        public string _progWinTitle;
        public string _progWinMessage;

        public string ProgWinTitle
        {
            get { return _progWinTitle; }
            set { 
                _progWinTitle = value;
                RaisePropertyChanged("ProgWinTitle");
            }
        }
        public string ProgWinMsg
        {
            get { return _progWinMessage; }
            set
            {
                _progWinMessage = value;
                RaisePropertyChanged("ProgWinMsg");
            }
        }

        /// <summary>
        /// Sets the values through the properties, so the initial values also raise notifications;
        /// both default to empty strings.
        /// </summary>
        public ProgWinVM(string title = "", string msg = "")
        {
            ProgWinTitle = title;
            ProgWinMsg = msg;
        }
    }
}  // namespace
