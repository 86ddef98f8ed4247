using System;
using System.Collections.ObjectModel;
using CommonLib;

namespace ConfigurationManager.Infrastructure
{
    public delegate string DeleGetTreeViewItemHeaderImageString(EnhancedTreeViewItem item);

    public static class EnumStatusInfo
    {
        public const ENTITY_STATUS UP = ENTITY_STATUS.CONNECTED;
        public const ENTITY_STATUS LOCAL_DELETED = (ENTITY_STATUS)0x100;
    }

    [Serializable]
    public class EnhancedTreeViewItem : ObservableObject
    {
        protected ObservableCollection<EnhancedTreeViewItem> children = new ObservableCollection<EnhancedTreeViewItem>();
        private EnhancedTreeViewItem parent;
        private bool isEnabled = true;
        private string headerImageString;

        public ObservableCollection<EnhancedTreeViewItem> Children
        {
            get { return children; }
            set
            {
                children = value;
                RaisePropertyChanged("Children");
            }
        }

        public EnhancedTreeViewItem Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                RaisePropertyChanged("Parent");
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public virtual Guid UID
        {
            get { return Guid.Empty; }
            set { }
        }

        public virtual Type UnitType
        {
            get { return null; }
        }

        public virtual BaseObj Unit
        {
            get { return null; }
            set { }
        }

        public object Tag { get; set; }

        public DeleGetTreeViewItemHeaderImageString GetTreeViewItemHeaderImageString { get; set; }

        public string HeaderImageString
        {
            get { return headerImageString; }
            set
            {
                headerImageString = value;
                RaisePropertyChanged("HeaderImageString");
            }
        }

        public void UpdateTreeViewItemHeaderImageStrings()
        {
            if (GetTreeViewItemHeaderImageString != null)
                HeaderImageString = GetTreeViewItemHeaderImageString(this);
            if (children != null)
            {
                foreach (EnhancedTreeViewItem child in children)
                    child.UpdateTreeViewItemHeaderImageStrings();
            }
        }
    }
}
