/*
 * Holds a wrapped BaseObj in a protected field so derived observable models can use it.
 */
using System.Windows;

using CommonLib;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class BaseObjModel : ObservableObject
    {
        protected BaseObj obj;
        
        public BaseObjModel(BaseObj obj)
        {
            this.obj = obj;
        }  
    }
}
