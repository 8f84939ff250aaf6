/*
 * Declares the COM contract a rendition editor implements: setup from a collection object and two
 * strings, a settable language, read-only destination and output type, and edits of one rendition
 * or several.
 */
using System;
using System.Runtime.InteropServices;

namespace Velneto.RetailPlatform.RenditionEditors
{
    [Guid("E577D151-13E9-4EFF-9198-566D18443EC1")]  // this must be a public C# interface because C# COM interfaces must be public
    public interface IRPRenditionEditor
    {

        /// <summary>
        /// The collection arrives marshaled as IUnknown, so implementers receive an untyped object.
        /// </summary>
        int Init([MarshalAs(UnmanagedType.IUnknown)] object pInterfaceCollection, string bstrComponentName, string bstrInitString);

        string Language
        {
            get;
            set;

        }

        string Destination
        {
            get;
        }

        string OutputType
        {
            get;
        }

        int EditRendition([MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pRendition);

        /// <summary>
        /// The edited renditions come back as a plain object in pvarRenditions.
        /// </summary>
        int EditMultipleRenditions([MarshalAs(System.Runtime.InteropServices.UnmanagedType.IUnknown)] object pRendition, out object pvarRenditions);
    }
}
