/*
 * Declares one RequestClose EventHandler that a view model raises to ask to be closed.
 */
using System;

namespace ConfigurationManager.Interface
{
    public interface IRequestCloseViewModel
    {
        event EventHandler RequestClose;
    }
}
