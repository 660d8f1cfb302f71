// Word interop types kept from the first commit (Bookmark, Borders, Bookmarks); compiled in the Word stand-in, stubs/OfficeWord.
namespace Microsoft.Office.Interop.Word
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// COM interface for a Word bookmark, identified by its IID; objects come from Word, for
    /// instance through the Bookmarks indexer, and are never created with new. DefaultMember makes
    /// Name the default member, and DispId 0 marks it as the default for late-bound callers.
    /// </summary>
    [ComImport, CompilerGenerated, Guid("00020968-0000-0000-C000-000000000046"), DefaultMember("Name")]
    public interface Bookmark
    {
        [DispId(0)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Returns the document range the bookmark covers, marshalled as a COM interface pointer.
        /// </summary>
        [DispId(1)]
        Microsoft.Office.Interop.Word.Range Range { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)] get; }

        /// <summary>
        /// The runtime treats this name as ten reserved vtable slots, so Select and Delete bind at
        /// their real positions in Word's vtable; removing or reordering members here would
        /// misalign those calls.
        /// </summary>
        [SpecialName]
        void _VtblGap1_10();

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0xffff)]
        void Select();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        void Delete();
    }

    /// <summary>
    /// COM interface for a collection of borders; IEnumerable lets callers walk the borders with
    /// foreach.
    /// </summary>
    [ComImport, DefaultMember("Item"), Guid("0002093C-0000-0000-C000-000000000046"), CompilerGenerated]
    public interface Borders : IEnumerable
    {
        [SpecialName]
        void _VtblGap1_11();
 
        /// <summary>
        /// Line style, line width and colour each have inside and outside variants; each setter
        /// passes its value in to Word, and the two accessors of a property share one DispId.
        /// </summary>
        [DispId(6)]
        Microsoft.Office.Interop.Word.WdLineStyle InsideLineStyle { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6)] get; [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] [DispId(6)] set; }
        [DispId(7)]
        Microsoft.Office.Interop.Word.WdLineStyle OutsideLineStyle { [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }
        [DispId(8)]
        Microsoft.Office.Interop.Word.WdLineWidth InsideLineWidth { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)] get; [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }
        [DispId(9)]
        Microsoft.Office.Interop.Word.WdLineWidth OutsideLineWidth { [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [param: In] set; }
        /// <summary>
        /// Reserves twenty-eight vtable slots so InsideColor and OutsideColor land at their real
        /// offsets.
        /// </summary>
        [SpecialName]
        void _VtblGap2_28();
        [DispId(0x20)]
        Microsoft.Office.Interop.Word.WdColor InsideColor { [DispId(0x20), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [param: In] [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x20)] set; }
        [DispId(0x21)]
        Microsoft.Office.Interop.Word.WdColor OutsideColor { [DispId(0x21), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; [param: In] [DispId(0x21), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] set; }
    }

    [ComImport, Guid("00020967-0000-0000-C000-000000000046"), CompilerGenerated]
    public interface Bookmarks : IEnumerable
    {
        [SpecialName]
        void _VtblGap1_9();
        /// <summary>
        /// The index is marshalled as a VARIANT, so Word accepts either a position number or a
        /// bookmark name.
        /// </summary>
        [DispId(0)]
        Microsoft.Office.Interop.Word.Bookmark this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
