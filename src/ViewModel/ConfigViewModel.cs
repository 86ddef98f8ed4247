using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.ViewModel
{
    public class ConfigViewModel : ObservableObject
    {
        #region -- Field --
        private bool isVisible;
        private bool isEasyGuideMode;
        #endregion

        #region -- Property --
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        public bool IsEasyGuideMode
        {
            get { return isEasyGuideMode; }
            set
            {
                isEasyGuideMode = value;
                RaisePropertyChanged("IsEasyGuideMode");
            }
        }
        #endregion

        public virtual void StartService()
        {
        }

        public virtual void StopService()
        {
        }

        public virtual bool CheckModification()
        {
            return false;
        }

        public virtual void Dispose()
        {
        }
    }
}
