/*
 * Declares a small subset of MSHTML COM interfaces so managed code can reach an HTML document:
 * body, selection, parent window, elements by tag, attributes, children, scroll height, range text
 * and script execution. Calls chain through them: selection.createRange yields an IDispatch to
 * cast to IHTMLTxtRange, parentWindow leads to execScript, and getElementsByTagName returns an
 * IHTMLElementCollection. IHTMLElement2 and IHTMLDocument3 are reached by casting the same COM
 * object, which performs QueryInterface.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// Local type-equivalent declaration (TypeIdentifier) matched to MSHTML by Guid. Keep each Guid
    /// unchanged, or the runtime cannot match the interface. It lists only a few members, so each
    /// interface is dispatch-only: a call goes through IDispatch by its DispId, not by vtable slot.
    /// </summary>
    [ComImport]
    [Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument2 : IHTMLDocument
    {
        [DispId(1004)]
        IHTMLElement body
        {
            [DispId(1004)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(1017)]
        IHTMLSelectionObject selection
        {
            [DispId(1017)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(1034)]
        IHTMLWindow2 parentWindow
        {
            [DispId(1034)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [ComImport]
    [Guid("3050F485-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLDocument3
    {
        /// <summary>
        /// Returns the elements with the given tag name as a collection that can be indexed through
        /// item or walked with foreach.
        /// </summary>
        [DispId(1087)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLElementCollection getElementsByTagName([In] [MarshalAs(UnmanagedType.BStr)] string v);
    }

    [ComImport]
    [Guid("332C4426-26CB-11D0-B483-00C04FD90119")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("item")]
    public interface IHTMLFramesCollection2
    {
        /// <summary>
        /// DispId 0 is the COM default member, which DefaultMember("item") mirrors; the index is a
        /// VARIANT passed by reference, so the caller must hold it in an object variable.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object item([In] [MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);
    }

    [ComImport]
    [Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement
    {
        /// <summary>
        /// The result is a VARIANT, so it arrives as whatever managed type the attribute value maps
        /// to, or null.
        /// </summary>
        [DispId(-2147417610)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object getAttribute([In] [MarshalAs(UnmanagedType.BStr)] string strAttributeName, [In] int lFlags = 0);

        /// <summary>
        /// Marshaled as a bare IDispatch, so it is typed object; cast it to IHTMLElementCollection
        /// to index the child elements.
        /// </summary>
        [DispId(-2147417075)]
        object children
        {
            [DispId(-2147417075)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }

    [ComImport]
    [Guid("3050F434-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLElement2
    {
        [DispId(-2147417055)]
        int scrollHeight
        {
            [DispId(-2147417055)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
    }

    /// <summary>
    /// Deriving from IEnumerable lets foreach walk the collection, with the runtime fetching the
    /// enumerator from the COM object.
    /// </summary>
    [ComImport]
    [Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("item")]
    public interface IHTMLElementCollection : IEnumerable
    {
        /// <summary>
        /// name takes an id, name or number; index picks among several elements sharing that name.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object item([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object name, [In] [Optional] [MarshalAs(UnmanagedType.Struct)] object index);
    }

    [ComImport]
    [Guid("3050F25A-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLSelectionObject
    {
        /// <summary>
        /// Returns a bare IDispatch; a cast to IHTMLTxtRange succeeds only when the object supports
        /// that interface.
        /// </summary>
        [DispId(1001)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object createRange();
    }

    [ComImport]
    [Guid("3050F220-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IHTMLTxtRange
    {
        /// <summary>
        /// Getting returns the range's plain text; setting replaces the range's content in the
        /// document.
        /// </summary>
        [DispId(1004)]
        string text
        {
            [DispId(1004)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(1004)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
    }

    [ComImport]
    [Guid("332C4427-26CB-11D0-B483-00C04FD90119")]
    [TypeIdentifier]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("item")]
    public interface IHTMLWindow2 : IHTMLFramesCollection2
    {
        /// <summary>
        /// COM interop does not carry base-interface members into a derived interface, so item is
        /// redeclared with new.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        new object item([In] [MarshalAs(UnmanagedType.Struct)] ref object pvarIndex);

        /// <summary>
        /// Runs code in the window's script context; language defaults to "JScript" and the VARIANT
        /// result comes back as object.
        /// </summary>
        [DispId(1165)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object execScript([In] [MarshalAs(UnmanagedType.BStr)] string code, [In] [MarshalAs(UnmanagedType.BStr)] string language = "JScript");
    }
}
