using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class UnitModel : EnhancedTreeViewItem
    {
        #region -- Field --
        protected BaseUnit baseUnit;
        protected BaseConfig baseConfig;
        protected bool unitModelType;
        private bool isEmphasized;
        private object foreground;
        private object fontStyle;
        #endregion

        // For models that don't pass a unit on (SystemSettingInfoModel, VideoModel): an empty one.
        public UnitModel() : this(new BaseUnit())
        {
        }

        public UnitModel(BaseObj unit) : this(unit, new ObservableCollection<EnhancedTreeViewItem>())
        {
        }

        public UnitModel(BaseObj unit, ObservableCollection<EnhancedTreeViewItem> children)
        {
            baseUnit = unit as BaseUnit;
            baseConfig = unit as BaseConfig;
            this.children = children;
            GetTreeViewItemHeaderImageString = CMCommUtil.GetTreeHeaderImageString;
            UpdateTreeViewItemHeaderImageStrings();
        }

        #region -- Property --
        public override BaseObj Unit
        {
            get { return (BaseObj)baseUnit ?? baseConfig; }
            set
            {
                baseUnit = value as BaseUnit;
                baseConfig = value as BaseConfig;
                RaisePropertyChanged("Unit");
                RaisePropertyChanged("Name");
            }
        }

        public BaseUnit BaseUnit
        {
            get { return baseUnit; }
            set
            {
                baseUnit = value;
                RaisePropertyChanged("BaseUnit");
            }
        }

        public BaseConfig BaseConfig
        {
            get { return baseConfig; }
            set
            {
                baseConfig = value;
                RaisePropertyChanged("BaseConfig");
            }
        }

        public override Guid UID
        {
            get { return Unit == null ? Guid.Empty : Unit.Uuid; }
            set
            {
                Unit.Uuid = value;
                RaisePropertyChanged("UID");
            }
        }

        public Guid ParentUuid
        {
            get { return Unit == null ? Guid.Empty : Unit.ParentUuid; }
            set
            {
                Unit.ParentUuid = value;
                RaisePropertyChanged("ParentUuid");
            }
        }

        public override Type UnitType
        {
            get { return Unit?.GetType(); }
        }

        public string Name
        {
            get
            {
                if (baseUnit is Recorder || baseUnit is Camera)
                    return NameWithoutIP + (string.IsNullOrEmpty(baseUnit.PeerAddress) ? "" : " (" + baseUnit.PeerAddress + ")");
                return NameWithoutIP;
            }
            set
            {
                NameWithoutIP = value;
                RaisePropertyChanged("Name");
            }
        }

        public string NameWithoutIP
        {
            get
            {
                if (baseUnit is Recorder && App.GetUseDeviceName()) return ((Recorder)baseUnit).Name2;
                if (baseUnit is Camera && App.GetUseDeviceName()) return ((Camera)baseUnit).Name2;
                return baseUnit != null ? baseUnit.Name : baseConfig != null ? baseConfig.Name : string.Empty;
            }
            set
            {
                if (baseUnit is Recorder && App.GetUseDeviceName()) ((Recorder)baseUnit).Name2 = value;
                else if (baseUnit is Camera && App.GetUseDeviceName()) ((Camera)baseUnit).Name2 = value;
                else if (baseUnit != null) baseUnit.Name = value;
                else if (baseConfig != null) baseConfig.Name = value;
                RaisePropertyChanged("NameWithoutIP");
                RaisePropertyChanged("Name");
            }
        }

        public string Description
        {
            get { return baseUnit != null ? baseUnit.Description : baseConfig != null ? baseConfig.Description : null; }
            set
            {
                if (baseUnit != null) baseUnit.Description = value;
                else if (baseConfig != null) baseConfig.Description = value;
                RaisePropertyChanged("Description");
            }
        }

        public DateTime CreateTime
        {
            get { return baseUnit == null ? DateTime.MinValue : baseUnit.CreateTime; }
        }

        public int OrderingNumber { get; set; }

        public ENTITY_STATUS STATUS
        {
            get { return baseUnit == null ? default(ENTITY_STATUS) : baseUnit.Status; }
            set
            {
                baseUnit.Status = value;
                RaisePropertyChanged("STATUS");
                UpdateTreeViewItemHeaderImageStrings();
            }
        }


        public bool IsEmphasized
        {
            get { return isEmphasized; }
            set
            {
                isEmphasized = value;
                RaisePropertyChanged("IsEmphasized");
            }
        }

        public Brush Foreground
        {
            get { return (Brush)foreground ?? Brushes.Black; }
            set
            {
                foreground = value;
                RaisePropertyChanged("Foreground");
            }
        }

        public FontStyle FontStyle
        {
            get { return fontStyle == null ? FontStyles.Normal : (FontStyle)fontStyle; }
            set
            {
                fontStyle = value;
                RaisePropertyChanged("FontStyle");
            }
        }

        public bool IsParentTransactionServer
        {
            get
            {
                var parent = Parent as UnitModel;
                return parent != null && parent.BaseUnit is TransactionServer;
            }
        }
        #endregion

        public void AddChild(EnhancedTreeViewItem child)
        {
            if (children.Contains(child)) return;
            children.Add(child);
            child.Parent = this;
            RaisePropertyChanged("Children");
        }

        public void InsertChild(int index, UnitModel child)
        {
            children.Insert(Math.Max(0, Math.Min(index, children.Count)), child);
            child.Parent = this;
            RaisePropertyChanged("Children");
        }

        public void DeleteChild(UnitModel child)
        {
            if (child == null) return;
            EnhancedTreeViewItem found = children.FirstOrDefault(c => c == child || (c as UnitModel)?.UID == child.UID);
            if (found == null) return;
            children.Remove(found);
            RaisePropertyChanged("Children");
        }

        public UnitModel Copy()
        {
            var copy = new UnitModel(Unit.Copy());
            foreach (UnitModel child in children.OfType<UnitModel>())
                copy.AddChild(child.Copy());
            return copy;
        }
    }
}
