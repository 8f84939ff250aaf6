/*
 * Adds an arbitrary Data object to the standard property-changed arguments, fixed at construction,
 * so a handler receives both the property name and a payload.
 */
using System;
using System.ComponentModel;

namespace Velneto.PM.Views.FileSelection
{
    public class FileProviderPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        #region Properties
        public Object Data
        {
            get;private set;
        }
        #endregion Properties

        #region Constructors
        public FileProviderPropertyChangedEventArgs(string propertyName, Object data) : 
            base(propertyName)
        {
            Data = data;
        }
        #endregion Constructors
    }
}
