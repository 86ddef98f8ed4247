/*
 * Wraps a PtzCtrl command for binding. Pan, Tilt and Zoom read and write the command's own fields,
 * and the constructor builds one ListItemModel per preset in the command's item list. Each item
 * wraps one PtzCtrl.ListItem and exposes its values twice: as floats rounded to two decimals and
 * as display strings. Those strings show "-" when the preset type is PELCO_SENDER.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Control;

namespace ConfigurationManager.Model
{
    public class PtzCtrlModel : ControlModel
    {
        private SUB_REQ_TYPE presetType;

        private List<ListItemModel> lstItemModel;

        /// <summary>
        /// The base constructor stores the command first, so the cast below has something to work
        /// on; a command that is not a PtzCtrl throws InvalidCastException. Each item gets the
        /// preset type only once, here, so changing PresetType later does not reach items already
        /// built.
        /// </summary>
        public PtzCtrlModel(BaseCommand control, SUB_REQ_TYPE type) : base(control)
        {
            this.PresetType = type;
            lstItemModel = new List<ListItemModel>();
            PtzCtrl ptzCtrl = (PtzCtrl)this.control;
            foreach (PtzCtrl.ListItem l in ptzCtrl.m_lstItem)
            {
                ListItemModel m = new ListItemModel(l);
                m.PresetType = this.PresetType;
                // The preset whose m_nIndex is 0 is flagged as the home position. The flag is
                // fixed here, and a later change to Index does not update it.
                m.IsHomePosition = (l.m_nIndex == 0);
                LstItemModel.Add(m);
            }      
        }

        public SUB_REQ_TYPE PresetType
        {
            get { return this.presetType; }
            set
            {
                this.presetType = value;
                RaisePropertyChanged("PresetType");
            }
        }

        public List<ListItemModel> LstItemModel
        {
            get { return this.lstItemModel; }
            set
            {
                this.lstItemModel = value;
                RaisePropertyChanged("LstItemModel");
            }
        }

        /// <summary>
        /// Reads and writes go straight to the command's field with no rounding, unlike the
        /// per-item PanF.
        /// </summary>
        public float Pan
        {
            get { return ((PtzCtrl)this.control).m_fPan; }
            set
            {
                ((PtzCtrl)this.control).m_fPan = value;
                RaisePropertyChanged("Pan");
            }
        }

        public float Tilt
        {
            get { return ((PtzCtrl)this.control).m_fTilt; }
            set
            {
                ((PtzCtrl)this.control).m_fTilt = value;
                RaisePropertyChanged("Tilt");
            }
        }

        public float Zoom
        {
            get { return ((PtzCtrl)this.control).m_fZoom; }
            set
            {
                ((PtzCtrl)this.control).m_fZoom = value;
                RaisePropertyChanged("Zoom");
            }
        }

        public class ListItemModel : ConfigurationManager.Infrastructure.ObservableObject
        {
            private PtzCtrl.ListItem item;

            private SUB_REQ_TYPE presetType;

            private bool isHomePosition;


            public ListItemModel(PtzCtrl.ListItem item)
            {
                this.item = item;
            }

            public SUB_REQ_TYPE PresetType
            {
                get { return this.presetType; }
                set
                {
                    this.presetType = value;
                    RaisePropertyChanged("PresetType");
                }
            }

            public bool IsHomePosition
            {
                get { return isHomePosition; }
                set
                {
                    this.isHomePosition = value;
                    RaisePropertyChanged("IsHomePosition");
                }
            }

            public uint Index 
            { 
                get { return this.item.m_nIndex; }
                set 
                { 
                    this.item.m_nIndex = value;
                    RaisePropertyChanged("Index");
                }
            }

            public string Name 
            { 
                get { return this.item.m_strName; }
                set 
                { 
                    this.item.m_strName = value;
                    RaisePropertyChanged("Name");
                }
            }

            /// <summary>
            /// For PELCO_SENDER the getter shows "-" and the setter drops the input, yet still
            /// raises "Pan" so the view redraws "-". Other types parse with Convert.ToSingle, which
            /// uses the current culture and throws FormatException on text that is not a number.
            /// </summary>
            public string Pan 
            { 
                get
                {
                    if (PresetType == SUB_REQ_TYPE.PELCO_SENDER)
                        return "-";
                    else
                        return this.PanF.ToString();
                }

                set 
                {
                    if (PresetType != SUB_REQ_TYPE.PELCO_SENDER)
                        this.PanF = Convert.ToSingle(value); 

                    RaisePropertyChanged("Pan"); 
                } 
            }

            public string Tilt 
            { 
                get
                {
                    if (PresetType == SUB_REQ_TYPE.PELCO_SENDER)
                        return "-";
                    else 
                        return this.TiltF.ToString();
                }
                set
                {
                    if (PresetType != SUB_REQ_TYPE.PELCO_SENDER)
                        this.TiltF = Convert.ToSingle(value); 

                    RaisePropertyChanged("Tilt"); 
                } 
            }

            public string Zoom 
            { 
                get
                {
                    if (PresetType == SUB_REQ_TYPE.PELCO_SENDER)
                        return "-";
                    else
                        return this.ZoomF.ToString();
                }
                set
                {
                    if (PresetType != SUB_REQ_TYPE.PELCO_SENDER)
                        this.ZoomF = Convert.ToSingle(value); 

                    RaisePropertyChanged("Zoom"); 
                } 
            }

            /// <summary>
            /// The getter rounds to two decimals while the setter stores the full value: writing
            /// 12.3456 keeps 12.3456 in the item but reads back as 12.35. Setting Pan through the
            /// string property raises both "Pan" and "PanF".
            /// </summary>
            public float PanF 
            { 
                get
                {
                    return (float)Math.Round(this.item.m_fPan, 2);
                }
                set
                {
                    this.item.m_fPan = value;
                    RaisePropertyChanged("PanF"); 
                }
            }

            public float TiltF 
            {
                get
                {
                    return (float)Math.Round(this.item.m_fTilt, 2);
                }
                set
                {
                    this.item.m_fTilt = value;
                    RaisePropertyChanged("TiltF"); 
                }
            }

            public float ZoomF 
            { 
                get
                {
                    return (float)Math.Round(this.item.m_fZoom, 2);
                }
                set
                {
                    this.item.m_fZoom = value;
                    RaisePropertyChanged("ZoomF"); 
                }
            }
        }
    }
}
