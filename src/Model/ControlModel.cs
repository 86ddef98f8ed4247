/*
 * Wraps a BaseCommand so a view can bind to it. Replacing the whole command through Control raises
 * a change notification, while UuID and ParentUID read and write the wrapped command's ids
 * directly. Subclasses reach the command through the protected field.
 */
using System;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class ControlModel : ConfigurationManager.Infrastructure.ObservableObject
    {
        protected BaseCommand control;

        public ControlModel(BaseCommand control)
        {
            this.control = control;
        }

        public BaseCommand Control
        {
            get
            {
                return control;
            }
            set
            {             
                control = value;
                RaisePropertyChanged("Control");
            }
        }

        public ControlModel Copy()
        {
            // Builds a new wrapper around whatever the wrapped command's own Copy returns.
            return new ControlModel(control.Copy());
        }

        public Guid UuID
        {
            // These pass straight through to the command and raise no change notification, so a
            // view bound to UuID is not told when it is set here.
            get { return this.control.Uuid; }
            set { this.control.Uuid = value; }
        }

        public Guid ParentUID
        {
            get { return this.control.ParentUuid; }
            set { this.control.ParentUuid = value; }
        }
    }
}
