using System;

namespace ConfigurationManager.Interface
{
    /// <summary>
    /// Declares a registry that maps view model types to window types and is queried by view model
    /// type.
    /// </summary>
    public interface IWindowViewModelMappings
    {
        Type GetWindowTypeFromViewModelType(Type viewModelType);
        void AddWindowViewModelMapping(Type windowType, Type viewModelType);
    }
}
