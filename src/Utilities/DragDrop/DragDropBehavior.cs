/*
 * Declares drag-and-drop contracts: a source exposes DataType, Data and Remove; a target checks
 * data, and Drop takes an optional index that defaults to -1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity; // Must add reference to System.Windows.Interactivity.dll


namespace ConfigurationManager.Utilities.DragDrop
{
    public interface IDragable {
        Type DataType{get;}
        Object Data{get;}
        int Remove(Object i);
    }

    public interface IDropable {
        Type DataType{get;}
        void Drop(Object data, int index = -1);
        bool CheckDropable(Object data);
    }
}
