/*
 * Declares the COM interfaces through which managed code drives a native media converter: a
 * converter that queues jobs and starts, pauses or stops encoding, a job builder, a loader of
 * component locations, a filter that owns a collection of zones, and several filter settings
 * objects. Every interface is IUnknown-based and has no managed bodies, so each call goes straight
 * to a native vtable slot, and the order of declaration is the slot order. Strings cross as BSTRs.
 * No method sets PreserveSig, so a failing HRESULT comes back as an exception instead of a return
 * value. Settings move as XML through paired Get and Set calls, and each zone of a filter pairs a
 * start/stop range with one settings object.
 */
namespace HDX4MediaConverter2
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds the zones of one filter, each with a signed 64-bit start and stop and its own settings
    /// object. InterfaceType 1 is InterfaceIsIUnknown and TypeLibType 0x100 is the OLE Automation
    /// flag. The Guid must equal the native IID, or a cast to this interface fails its
    /// QueryInterface and throws InvalidCastException.
    /// </summary>
    [ComImport, Guid("36742C5A-3981-414D-907F-EFAB298F9E45"), InterfaceType((short) 1), TypeLibType((short) 0x100)]
    public interface IHDX4MediaConverterFiltersSettingsZones
    {
        /// <summary>
        /// Returns the whole collection as XML in a BSTR; the marshaller converts the native string
        /// to a managed string and frees the BSTR afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Get([MarshalAs(UnmanagedType.BStr)] out string pbstrSettingsXML);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Set([In, MarshalAs(UnmanagedType.BStr)] string bstrSettingsXML);
        /// <summary>
        /// Creates a zone for the llStart to llStop range and returns that zone's settings
        /// interface through the out parameter, so the caller can fill it in. Positions here are
        /// 64-bit integers, unlike the double positions the job interface takes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddZone([In] long llStart, [In] long llStop, [MarshalAs(UnmanagedType.Interface)] out IHDX4MediaConverterFiltersSettings ppZoneSettings);
        /// <summary>
        /// Replaces both the range and the settings of the zone at dwIndex; unlike AddZone, the
        /// settings object comes from the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetZone([In] uint dwIndex, [In] long llStart, [In] long llStop, [In, MarshalAs(UnmanagedType.Interface)] IHDX4MediaConverterFiltersSettings pZoneSettings);
        /// <summary>
        /// Reads one zone's range and settings through out parameters. The unsigned index has the
        /// same type as the count from GetNumberOfZones, which lets a caller walk the collection.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetZone([In] uint dwIndex, out long pllStart, out long pllStop, [MarshalAs(UnmanagedType.Interface)] out IHDX4MediaConverterFiltersSettings pZoneSettings);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNumberOfZones(out uint pdwNumberOfZones);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RemoveZone([In] uint dwIndex);
        /// <summary>
        /// Differs from AddZone only by the dwIndex that places the new zone; it also returns the
        /// new zone's settings interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void InsertZone([In] uint dwIndex, [In] long llStart, [In] long llStop, [MarshalAs(UnmanagedType.Interface)] out IHDX4MediaConverterFiltersSettings ppZoneSettings);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Clear();
    }

    /// <summary>
    /// Settings for a stabilisation filter. COM interop does not put inherited members into the
    /// vtable of an IUnknown-based interface, so the base Get, Set and GetID are declared again
    /// here, first and in the base order. Moving or dropping them would shift every later slot, and
    /// calls would land on the wrong native method.
    /// </summary>
    [ComImport, TypeLibType((short) 0x100), Guid("C52C7D4E-71D0-47E6-B401-5F2B1E693328"), InterfaceType((short) 1)]
    public interface IHDX4MCFVideoStabilisationSettings : IHDX4MediaConverterFiltersSettings
    {
        /// <summary>
        /// These three members hide the base ones and fill the slots the base interface defines, so
        /// calls through this type use them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Get([MarshalAs(UnmanagedType.BStr)] out string pbstrSettingsXML);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Set([In, MarshalAs(UnmanagedType.BStr)] string bstrSettingsXML);
        /// <summary>
        /// The enum marshals as its underlying integer. ComAliasName only records the type library
        /// name and does not change how the value crosses.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetID([ComAliasName("HDX4MediaConverter2.EBEProcessingFilterType")] out EBEProcessingFilterType peID);
        /// <summary>
        /// The feature count is a signed 32-bit int in both directions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetFeatureCount(out int i_pFeatureCount);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetFeatureCount([In] int i_FeatureCount);
        /// <summary>
        /// With no MarshalAs on a COM interface method, bool marshals as VARIANT_BOOL, two bytes
        /// with -1 for true, so the native parameter must be that type and not a four-byte BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSecondPass(out bool i_pSecondPass);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetSecondPass([In] bool i_SecondPass);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDrawMotion(out bool i_pDrawMotion);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetDrawMotion([In] bool i_DrawMotion);
        /// <summary>
        /// Mode and low-pass strength are enums and cross as their underlying integers, like GetID.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetStabMode([ComAliasName("HDX4MediaConverter2.EBEPFStabilisationMode")] out EBEPFStabilisationMode i_pStabMode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetStabMode([In, ComAliasName("HDX4MediaConverter2.EBEPFStabilisationMode")] EBEPFStabilisationMode i_StabMode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetLopassStrength([ComAliasName("HDX4MediaConverter2.EBEPFStabilisationStrength")] out EBEPFStabilisationStrength i_pLopassStrength);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetLopassStrength([In, ComAliasName("HDX4MediaConverter2.EBEPFStabilisationStrength")] EBEPFStabilisationStrength i_LopassStrength);
        /// <summary>
        /// The temp path crosses as a BSTR, like the XML strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTempPath([MarshalAs(UnmanagedType.BStr)] out string bstr_pTempPath);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetTempPath([In, MarshalAs(UnmanagedType.BStr)] string bstr_TempPath);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetResize(out bool i_pResize);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetResize([In] bool i_Resize);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetPreview(out bool i_pPreview);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetPreview([In] bool i_Preview);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetFastMode(out bool i_pFastMode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetFastMode([In] bool i_FastMode);
    }

    /// <summary>
    /// Settings for a rotation filter; it declares the base Get, Set and GetID first for the same
    /// vtable-slot reason as the stabilisation settings.
    /// </summary>
    [ComImport, Guid("86830713-28CC-4D40-A0E2-3C4EB054496C"), TypeLibType((short) 0x100), InterfaceType((short) 1)]
    public interface IHDX4MCFVideoRotarorSettings : IHDX4MediaConverterFiltersSettings
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Get([MarshalAs(UnmanagedType.BStr)] out string pbstrSettingsXML);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Set([In, MarshalAs(UnmanagedType.BStr)] string bstrSettingsXML);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetID([ComAliasName("HDX4MediaConverter2.EBEProcessingFilterType")] out EBEProcessingFilterType peID);
        /// <summary>
        /// Rotation and placing mode are always set together, and GetRotationMode returns both, so
        /// changing one means passing the current value of the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetRotationMode([In, ComAliasName("HDX4MediaConverter2.EBEPFRotationMode")] EBEPFRotationMode eRotationMode, [In, ComAliasName("HDX4MediaConverter2.EBEPFRotationPlacingMode")] EBEPFRotationPlacingMode ePlacingMode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetRotationMode([ComAliasName("HDX4MediaConverter2.EBEPFRotationMode")] out EBEPFRotationMode peRotationMode, [ComAliasName("HDX4MediaConverter2.EBEPFRotationPlacingMode")] out EBEPFRotationPlacingMode pePlacingMode);
    }

    /// <summary>
    /// Keeps a list of component location paths. It carries no TypeLibType flag, unlike the other
    /// interfaces, but it is still IUnknown-based, so declaration order remains slot order.
    /// </summary>
    [ComImport, Guid("304CD763-3644-4657-9B45-A27AE682B1BD"), InterfaceType((short) 1)]
    public interface IHDX4ManagerComponentsLoader
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddLocation([In, MarshalAs(UnmanagedType.BStr)] string bstrComponentsLocationPath);
        /// <summary>
        /// Reads a location back by unsigned index; GetLocationsNumber gives the count of the same
        /// type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetLocation([In] uint dwLocationsIndex, [MarshalAs(UnmanagedType.BStr)] out string pbstrComponentsLocationPath);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetLocationsNumber(out uint dwLocationsNumber);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClearAllLocations();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void RestoreDefaultSettings();
    }

    /// <summary>
    /// A filter whose settings are held in a zones collection instead of a single settings object.
    /// </summary>
    [ComImport, TypeLibType((short) 0x100), Guid("0C0D0E9A-90B7-40B3-95C7-0B7521BE6A09"), InterfaceType((short) 1)]
    public interface IHDX4MediaConverterFilter
    {
        /// <summary>
        /// Returns the name, the description and the filter type in one call, through three out
        /// parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetDescription([MarshalAs(UnmanagedType.BStr)] out string pName, [MarshalAs(UnmanagedType.BStr)] out string pDescription, [ComAliasName("HDX4MediaConverter2.EBEProcessingFilterType")] out EBEProcessingFilterType pFilterType);
        /// <summary>
        /// The zones object crosses as an interface pointer. Setting it hands the filter a whole
        /// collection at once instead of editing zones one by one.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetSettingsZones([MarshalAs(UnmanagedType.Interface)] out IHDX4MediaConverterFiltersSettingsZones ppSettingsZones);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetSettingsZones([In, MarshalAs(UnmanagedType.Interface)] IHDX4MediaConverterFiltersSettingsZones pSettingsZones);
        /// <summary>
        /// This GetType takes an out parameter, so it is an overload beside Object.GetType and not
        /// a replacement; call it through this interface to read the EBEProcessingStreamType.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetType([ComAliasName("HDX4MediaConverter2.EBEProcessingStreamType")] out EBEProcessingStreamType peProcessingType);
    }

    /// <summary>
    /// Describes one conversion job before it is handed to the converter.
    /// </summary>
    [ComImport, InterfaceType((short) 1), TypeLibType((short) 0x100), Guid("1C0AC99E-CD7E-45F6-81C1-7BEEFE9BF8C1")]
    public interface IHDX4MediaConverterJob
    {
        /// <summary>
        /// The three creators share a shape: target path first, then source path, then for DVD a
        /// title number and for audio CD a track number, and last the start and end positions as
        /// doubles.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CreateFileJob([In, MarshalAs(UnmanagedType.BStr)] string bstrTargetFilepath, [In, MarshalAs(UnmanagedType.BStr)] string bstrSourceFilepath, [In] double dStartPosition, [In] double dEndPosition);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CreateDVDJob([In, MarshalAs(UnmanagedType.BStr)] string bstrTargetFilepath, [In, MarshalAs(UnmanagedType.BStr)] string bstrSourceFilepath, [In] int lTilte, [In] double dStartPosition, [In] double dEndPosition);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CreateAudioCDJob([In, MarshalAs(UnmanagedType.BStr)] string bstrTargetFilepath, [In, MarshalAs(UnmanagedType.BStr)] string bstrSourceFilepath, [In] int lTrack, [In] double dStartPosition, [In] double dEndPosition);
        /// <summary>
        /// The direct-stream flag is a plain four-byte int, not bool, so no VARIANT_BOOL conversion
        /// happens and the caller chooses the numeric value sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddVideoStream([In] int lVideoStreamID, [In] int bDirectStream);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddAudioStream([In] int lAudioStreamID, [In] int bDirectStream);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddSubpictureStream([In] int lSubpictureStreamID, [In] int bDirectStream);
        /// <summary>
        /// The profile is passed as an XML string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProfile([In, MarshalAs(UnmanagedType.BStr)] string strXMLProfile);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Clear();
        /// <summary>
        /// Returns the job as a string through pbstrJob, so the job can be read back in text form.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Get([MarshalAs(UnmanagedType.BStr)] out string pbstrJob);
        /// <summary>
        /// Each call adds one tag name and value pair, both as BSTRs.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddMetaInfo([In, MarshalAs(UnmanagedType.BStr)] string bstrTagName, [In, MarshalAs(UnmanagedType.BStr)] string bstrTag);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void ClearMetaInfo();
    }

    /// <summary>
    /// Top-level converter. Jobs reach it either as job objects or as XML, and encoding is
    /// controlled through the three Enc calls.
    /// </summary>
    [ComImport, Guid("132513A3-83EE-4420-AEBC-D47580902FDD"), InterfaceType((short) 1), TypeLibType((short) 0x100)]
    public interface IHDX4MediaConverter
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Reset();
        /// <summary>
        /// The parameter type is the class CHDX4MediaConverterJobImpl, marshalled as an interface
        /// pointer, so the compiler accepts only that class and not any other
        /// IHDX4MediaConverterJob implementation. AddJobXML takes a job as XML text instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddJob([In, MarshalAs(UnmanagedType.Interface)] HDX4MediaConverter2.CHDX4MediaConverterJobImpl pJob);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddJobXML([In, MarshalAs(UnmanagedType.BStr)] string strXMLProfile);
        /// <summary>
        /// The job count is an unsigned 32-bit value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetNumberOfJobs(out uint pdwNumberOfJobs);
        /// <summary>
        /// The temporary directory is set and read as a BSTR path.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetTemporaryDirectory([In, MarshalAs(UnmanagedType.BStr)] string bstrTemporaryDirectory);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetTemporaryDirectory([MarshalAs(UnmanagedType.BStr)] out string pbstrTemporaryDirectory);
        /// <summary>
        /// EncRun, EncStop and EncPause take no arguments; their only outcome visible to managed
        /// code is an exception when the HRESULT signals failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EncRun();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EncStop();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void EncPause();
    }

    /// <summary>
    /// Enhancer settings; the base three members are declared first for the vtable-slot reason
    /// given at the stabilisation settings.
    /// </summary>
    [ComImport, TypeLibType((short) 0x100), InterfaceType((short) 1), Guid("4F4653A5-6685-4E46-9597-6C23194B1625")]
    public interface IHDX4MCFVideoEnhancerSettings : IHDX4MediaConverterFiltersSettings
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Get([MarshalAs(UnmanagedType.BStr)] out string pbstrSettingsXML);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Set([In, MarshalAs(UnmanagedType.BStr)] string bstrSettingsXML);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetID([ComAliasName("HDX4MediaConverter2.EBEProcessingFilterType")] out EBEProcessingFilterType peID);
        /// <summary>
        /// The enhancement strength is an unsigned 32-bit value in both directions.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetEnhancementStrength(out uint pdwEnhancementStrength);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetEnhancementStrength([In] uint dwEnhancementStrength);
        /// <summary>
        /// The flag crosses as VARIANT_BOOL, like the other bool parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetAutoColorBalance(out bool pvbMakeAutoColorBalance);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetAutoColorBalance([In] bool vbMakeAutoColorBalance);
    }

    /// <summary>
    /// Sepia settings; the base three members are declared first, as in the other settings
    /// interfaces.
    /// </summary>
    [ComImport, TypeLibType((short) 0x100), Guid("50729540-F674-4095-9564-B8EC178891BD"), InterfaceType((short) 1)]
    public interface IHDX4MCFVideoSepiaSettings : IHDX4MediaConverterFiltersSettings
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Get([MarshalAs(UnmanagedType.BStr)] out string pbstrSettingsXML);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Set([In, MarshalAs(UnmanagedType.BStr)] string bstrSettingsXML);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetID([ComAliasName("HDX4MediaConverter2.EBEProcessingFilterType")] out EBEProcessingFilterType peID);
        /// <summary>
        /// The colour is passed by value as an EBEPFImageRGBPixel struct, so the struct's managed
        /// layout must match the native one field for field. The additional mode is an unsigned
        /// 32-bit value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetColorizationMode([In] HDX4MediaConverter2.EBEPFImageRGBPixel sColorizationColor, [In] uint dwAdditionalMode);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetColorizationMode(out HDX4MediaConverter2.EBEPFImageRGBPixel psColorizationColor, out uint pdwAdditionalMode);
    }

    /// <summary>
    /// Base settings interface. Its three methods fill the first slots of every settings interface
    /// derived from it in this file.
    /// </summary>
    [ComImport, InterfaceType((short) 1), Guid("4CAF162D-132D-4F7F-A925-B9986C94C9AC"), TypeLibType((short) 0x100)]
    public interface IHDX4MediaConverterFiltersSettings
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Get([MarshalAs(UnmanagedType.BStr)] out string pbstrSettingsXML);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Set([In, MarshalAs(UnmanagedType.BStr)] string bstrSettingsXML);
        /// <summary>
        /// Lets a caller that holds only the base interface learn which filter kind it has before
        /// casting, through QueryInterface, to the matching derived interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetID([ComAliasName("HDX4MediaConverter2.EBEProcessingFilterType")] out EBEProcessingFilterType peID);
    }
}
