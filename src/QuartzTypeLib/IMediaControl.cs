#pragma warning disable 1591

namespace QuartzTypeLib
{
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// The CoClass FilgraphManager is mapped onto this Interface, but not the FilgraphManagerClass.
    /// </summary>
    [ComImport]
    [Guid("56A868B1-0AD4-11CE-B03A-0020AF0BA770")]
    [TypeIdentifier()]
    public interface IMediaControl
    {
        
        /// <summary>
        /// DISPIDs must match the type library's dispatch IDs for late-bound calls.
        /// </summary>
        [DispId(1610743808)]
        void Run();
        
        [DispId(1610743809)]
        void Pause();
        
        /// <summary>
        /// Holds the two slots of Stop and GetState, which Form1 does not call, so that RenderFile
        /// keeps its own slot in the vtable.
        /// </summary>
        void _VtblGap1_2();
        
        /// <summary>
        /// Builds the filter graph for the named file; Form1 calls this before Run.
        /// </summary>
        [DispId(1610743812)]
        void RenderFile([In, MarshalAs(UnmanagedType.BStr)] string strFilename);
    }
}
#pragma warning restore 1591
