/*
 * Creates a licensed in-process COM video explorer object and caches it per loader.
 * GetHDX4VideoExplorer asks COM for the class's IClassFactory2 factory and builds a runtime
 * license string by interleaving a fixed string with the factory's RequestLicKey result. It then
 * passes that string to CreateInstanceLic and returns the cached object on later calls. When
 * constructed with true, the loader forces a full garbage collection with a finalizer wait, both
 * at construction and in its finalizer.
 */
using System;
using System.Runtime.InteropServices;
using HDX4VideoExplorer;

namespace VideoExplorer
{
    class HDX4VideoExplorerLoader
    {
        /// <summary>
        /// Stays null until the first successful GetHDX4VideoExplorer call, and is returned
        /// directly after that.
        /// </summary>
        IHDX4VideoExplorer m_oHDX4VideoExplorer = null;

        /// <summary>
        /// Mirrors the COM CLSCTX flags; only CLSCTX_INPROC_SERVER is used here.
        /// </summary>
        [Flags]
        enum CLSCTX : uint
        {
            CLSCTX_INPROC_SERVER = 0x1,
            CLSCTX_INPROC_HANDLER = 0x2,
            CLSCTX_LOCAL_SERVER = 0x4,
            CLSCTX_INPROC_SERVER16 = 0x8,
            CLSCTX_REMOTE_SERVER = 0x10,
            CLSCTX_INPROC_HANDLER16 = 0x20,
            CLSCTX_RESERVED1 = 0x40,
            CLSCTX_RESERVED2 = 0x80,
            CLSCTX_RESERVED3 = 0x100,
            CLSCTX_RESERVED4 = 0x200,
            CLSCTX_NO_CODE_DOWNLOAD = 0x400,
            CLSCTX_RESERVED5 = 0x800,
            CLSCTX_NO_CUSTOM_MARSHAL = 0x1000,
            CLSCTX_ENABLE_CODE_DOWNLOAD = 0x2000,
            CLSCTX_NO_FAILURE_LOG = 0x4000,
            CLSCTX_DISABLE_AAA = 0x8000,
            CLSCTX_ENABLE_AAA = 0x10000,
            CLSCTX_FROM_DEFAULT_CONTEXT = 0x20000,
            CLSCTX_INPROC = (CLSCTX_INPROC_SERVER | CLSCTX_INPROC_HANDLER),
            CLSCTX_SERVER = (CLSCTX_INPROC_SERVER | CLSCTX_LOCAL_SERVER |
            CLSCTX_REMOTE_SERVER),
            CLSCTX_ALL = (CLSCTX_SERVER | CLSCTX_INPROC_HANDLER),
        }

        /// <summary>
        /// With PreserveSig false, a failing HRESULT is thrown as COMException, and the requested
        /// interface is returned as the method result.
        /// </summary>
        [DllImport("ole32.dll", EntryPoint = "CoGetClassObject", ExactSpelling = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode, PreserveSig = false)]
        [return: MarshalAs(UnmanagedType.Interface)]
        static extern object CoGetClassObject(
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid rclsid,
            CLSCTX dwClsContext,
            IntPtr pServerInfo,
            [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid);

        /// <summary>
        /// The methods must stay in COM vtable order, with the IClassFactory methods first and then
        /// the IClassFactory2 ones, because COM calls them by slot position rather than by name.
        /// </summary>
        [ComImport]
        [Guid("B196B28F-BAB4-101A-B69C-00AA00341D07")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        interface IClassFactory2    // note: IDL names this 'interface IClassFactory2'
        {
            [return: MarshalAs(UnmanagedType.Interface)]
            object CreateInstance(
                    [In, MarshalAs(UnmanagedType.Interface)] object unused,
                    [In, MarshalAs(UnmanagedType.LPStruct)] Guid iid);
            void LockServer(int fLock);
            System.IntPtr GetLicInfo();
            [return: MarshalAs(UnmanagedType.BStr)]
            string RequestLicKey(
                [In, MarshalAs(UnmanagedType.U4)] int reserved);
            [return: MarshalAs(UnmanagedType.Interface)]
            object CreateInstanceLic(
                [In, MarshalAs(UnmanagedType.Interface)] object pUnkOuter,
                [In, MarshalAs(UnmanagedType.Interface)] object pUnkReserved,
                [In, MarshalAs(UnmanagedType.LPStruct)] Guid iid,
                [In, MarshalAs(UnmanagedType.BStr)] string bstrKey);
        }

        //--- Constructor -----------------------------------------------------
        private bool m_bCallGarbageCollector = true;

        public HDX4VideoExplorerLoader(bool bCallGarbageCollector)
        {
            m_bCallGarbageCollector = bCallGarbageCollector;
            if (m_bCallGarbageCollector)
            {
                Collect();
            }
        }
        ~HDX4VideoExplorerLoader()
        {
            m_oHDX4VideoExplorer = null;

            if (m_bCallGarbageCollector)
            {
                Collect();
            }
        }
        /// <summary>
        /// Forces a full collection and then blocks until all pending finalizers have run.
        /// </summary>
        public void Collect()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        //--------------------------------------------------------------------------
        public HDX4VideoExplorer.IHDX4VideoExplorer GetHDX4VideoExplorer()
        {
            if (this.m_oHDX4VideoExplorer != null)
                return this.m_oHDX4VideoExplorer;

            // If the returned object does not support IClassFactory2, the as-cast yields null and
            // the next line throws NullReferenceException.
            IClassFactory2 o = CoGetClassObject(typeof(HDX4VideoExplorer.HDX4VideoExplorerClass).GUID, CLSCTX.CLSCTX_INPROC_SERVER, IntPtr.Zero, typeof(IClassFactory2).GUID) as IClassFactory2;
            
            // The license string alternates one character from the fixed string with one from the
            // key, wrapping around the key as needed. For example, fixed "ABC" and key "xy"
            // produce "AxByCx". An empty key makes Substring throw ArgumentOutOfRangeException.
            string sKey = o.RequestLicKey(0);
            string sGenLic = "LICENSE_SECRET_PLACEHOLDER";
            int iGenLic = sGenLic.Length;
            int iLic = sKey.Length;
            string sLic = "";
            int iL = 0;
            for (int i = 0; i < iGenLic; i++)
            {
                sLic = sLic + sGenLic.Substring(i, 1);
                if (iL >= iLic)
                    iL = 0;
                sLic = sLic + sKey.Substring(iL, 1);
                iL++;
            }

            // Passes no outer or reserved object, so the created instance is not aggregated.
            this.m_oHDX4VideoExplorer = (HDX4VideoExplorer.IHDX4VideoExplorer)o.CreateInstanceLic(null, null, typeof(HDX4VideoExplorer.IHDX4VideoExplorer).GUID, sLic);

            return this.m_oHDX4VideoExplorer;
        }
    }
}
