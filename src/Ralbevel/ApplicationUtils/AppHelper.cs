using Microsoft.Win32;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Versioning;
using System.Text;
using System.Windows;
using System.Xml;
using Ralbevel.Exceptions;
using Ralbevel.Localization;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Ralbevel.ApplicationUtils
{

  /// <summary>
  /// Attribute should placed into application AssemblyInfo.cs. You tell this assembly to
  /// use features like using product code or id to build settlings path
  /// </summary>
  [AttributeUsage(AttributeTargets.Assembly)]
  public class AssemblyUseFeaturesAttribute : Attribute
  {
    private USE_FEATURES[] useFeatures;

    /// <summary>
    /// Default use settings will store in Company\Applicationname subkey in Software branch
    /// </summary>
    /// <param name="list"></param>
    public AssemblyUseFeaturesAttribute(params USE_FEATURES[] list)
    {
      this.useFeatures = list;
    }

    public USE_FEATURES[] UseFeatures { get { return this.useFeatures; } }
  }

  /// <summary>
  /// add this attribute to the AssemblyInfo to tell AppHelper which model
  /// and version of EMRegistry should be used OBSOLETED ALREDAY
  /// </summary>
  [AttributeUsage(AttributeTargets.Assembly)]
  public class AssemblyEMRegSysVersionAttribute : Attribute
  {
    private EMREGSYSMODEL _EMRegSysVersion;

    public AssemblyEMRegSysVersionAttribute(EMREGSYSMODEL version)
    {
      _EMRegSysVersion = version;
    }

    public EMREGSYSMODEL EMRegSysVersion
    {
      get { return _EMRegSysVersion; }
    }
  }

  public class AppHelper
  {
    // a common definition with all common attributes
    private string company;
    private string shortCompanyName;
    private string title;
    private string productID;
    private string copyright;
    private string trademark;

    private string registryPath;
    private string appDataSubDir;

    private string installerVersion;
    private string setupVersion;
    private string setupUpgradeCode;
    private RegistryKey currentUserRegistryKey;
    private TraceSource traceSource;
    /// <summary>
    /// Needed to be able to create singleton
    /// </summary>
    private AppHelper()
    {
      // get Company name
      AssemblyCompanyAttribute attribCompany = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyCompanyAttribute));
      if (attribCompany != null)
      {
        company = attribCompany.Company;
        // "GmbH" is stripped so the registry and folder names use the bare company name, e.g. "Foo
        // GmbH" becomes "Foo".
        shortCompanyName = attribCompany.Company.Replace("GmbH", "").Trim();
      }

      // Get Title
      AssemblyTitleAttribute myTitle = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyTitleAttribute));
      if (myTitle != null)
      {
        title = myTitle.Title;
      }

      // get product ID
      AssemblyDescriptionAttribute description = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyDescriptionAttribute));
      if (description != null)
      {
        productID = description.Description;
      }

      // get copyright
      AssemblyCopyrightAttribute copyr = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyCopyrightAttribute));
      if (copyr != null)
      {
        copyright = copyr.Copyright;
      }

      // get trademark
      AssemblyTrademarkAttribute trade = (AssemblyTrademarkAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyTrademarkAttribute));
      if (trade != null)
      {
        trademark = trade.Trademark;
      }

      // get version. This is enhanced to use install.xml which is from installer
      string regFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install.xml");
      if (File.Exists(regFile))
      {
     
        // access to install.xml
        try
        {
          XmlDocument xmlDoc = new XmlDocument();
          // No resolver, so the file is loaded without fetching any external DTD or entity it
          // refers to.
          xmlDoc.XmlResolver = null;
          xmlDoc.Load(regFile);
          XmlElement root = xmlDoc.DocumentElement;
          if (root != null)
          {
            // Each attribute is read on its own so a missing node only loses that one value;
            // SelectSingleNode returns null and the Value access throws, which is caught here.
            try
            {
              installerVersion = root.SelectSingleNode("/InstallData/Version/@Value").Value;
            }
            catch (Exception ex)
            {
              Trace.WriteLine(string.Format("Couldn't get version: {0}", ex.Message), "Ralbevel.Common.AppHelper");
            }

            try
            {
              setupVersion = root.SelectSingleNode("/InstallData/SetupVersion/@Value").Value;
            }
            catch (Exception ex)
            {
              Trace.WriteLine(string.Format("Couldn't get SetupVersion: {0}", ex.Message), "Ralbevel.Common.AppHelper");
            }

            try
            {
              setupUpgradeCode = root.SelectSingleNode("/InstallData/SetupUpgradeCode/@Value").Value;
            }
            catch (Exception ex)
            {
              Trace.WriteLine(string.Format("Couldn't get SetupUpgradeCode: {0}", ex.Message), "Ralbevel.Common.AppHelper");
            }
          }
        }
        catch (Exception ex)
        {
          Trace.WriteLine(string.Format("Couldn't get property from install.xml: {0}", ex.Message), "Ralbevel.Common.AppHelper");
        }
      }
      else
      {
        // inform user that this application may or may not work. It needs that file!
        if (!(bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
        {

          AssemblyEMRegSysVersionAttribute asatt = (AssemblyEMRegSysVersionAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyEMRegSysVersionAttribute));
          if (asatt != null)
          {
            // Only entry assemblies marked with model version 4 treat a missing install.xml as
            // fatal; all others run on with null version fields.
            if (asatt.EMRegSysVersion == EMREGSYSMODEL.EMRegSysModelVersion4)
            {
              throw new MissingComponentException("install.xml", ActionType.OfferRepairAndOrUpdateFromBugreport);
            }
          }
        }
      }
      
      // now get definition in what paths we like to store the settings for this application
      AssemblyUseFeaturesAttribute attrib = (AssemblyUseFeaturesAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyUseFeaturesAttribute));
      if (attrib != null)
      {
        if (attrib.UseFeatures != null && attrib.UseFeatures.Length > 0)
        {
          string usePath = null;
          // list of features to use as spearate settings
          foreach (USE_FEATURES feature in attrib.UseFeatures)
          {
            // When several features are listed, every one overwrites registryPath and
            // appDataSubDir, so only the last entry in the attribute decides the location.
            switch (feature)
            {
              case USE_FEATURES.USE_PRODUCTID_FOR_SETTINGS:
                // Spaces are removed from the title in the feature paths, e.g. "Video Converter"
                // with product ID "X1" gives the subkey "VideoConverter_X1".
                usePath = title.Replace(" ", "");
                registryPath = string.Format(@"Software\{0}\{1}_{2}",
                                              shortCompanyName,
                                              usePath,
                                              productID);
                appDataSubDir = Path.Combine(shortCompanyName, string.Format(@"{0}_{1}",
                                                                              usePath,
                                                                              productID));
                break;

              case USE_FEATURES.USE_PRODUCTCODE_FOR_SETTINGS:
                usePath = title.Replace(" ", "");

                // The upgrade code only comes from install.xml, so with this feature the settings
                // location cannot be built without it and startup stops here.
                if (string.IsNullOrWhiteSpace(setupUpgradeCode))
                {
                  throw new MissingComponentException("install.xml", ActionType.OfferRepairAndOrUpdateFromBugreport);
                }

                registryPath = string.Format(@"Software\{0}\{1}_{2}",
                                             shortCompanyName,
                                             usePath,
                                             setupUpgradeCode);
                appDataSubDir = Path.Combine(shortCompanyName, string.Format(@"{0}_{1}",
                                                                              usePath,
                                                                              setupUpgradeCode));
                break;

              // Any other feature value falls back to the plain Company\Title layout, with spaces
              // in the title kept.
              default:
                registryPath = string.Format(@"Software\{0}\{1}", shortCompanyName, title);
                appDataSubDir = Path.Combine(shortCompanyName, title);
                break;
            }
          }
        }
        else
        {
          registryPath = string.Format(@"Software\{0}\{1}", shortCompanyName, title);
          appDataSubDir = Path.Combine(shortCompanyName, title);
        }
      }
      else
      {
        registryPath = string.Format(@"Software\{0}\{1}", shortCompanyName, title);
        appDataSubDir = Path.Combine(shortCompanyName, title);
      }

      //Now lets check if we like to change user settings
      currentUserRegistryKey = Registry.CurrentUser.OpenSubKey(registryPath, true);

      // create if not there
      if (currentUserRegistryKey == null)
      {
        currentUserRegistryKey = Registry.CurrentUser.CreateSubKey(registryPath);
      }

      // if still null...seriously?!
      if (currentUserRegistryKey == null)
      {
        currentUserRegistryKey = Registry.CurrentUser.CreateSubKey(registryPath);
      }

      // Now we can provide our global TraceSource Definition with setting from user or machine
      int logLevel = GetRegistryInt("Settings", "LogLevel", (int)(SourceLevels.Error | SourceLevels.Critical));

      // create default trace source
      traceSource = new TraceSource(ProductTitle,
                                      (SourceLevels)logLevel);

      // check what file can be used
      string traceFile = GetRegistryString("Settings", "LogFile", null, new RegistryKey[] { Registry.LocalMachine, Registry.CurrentUser });
      if (!string.IsNullOrWhiteSpace(traceFile))
      {
        // setup trace output file 
        var fileListener = new TextWriterTraceListener(traceFile);
        fileListener.TraceOutputOptions = TraceOptions.DateTime | TraceOptions.Timestamp | TraceOptions.Callstack;

        // add filelistener to tracesource
        traceSource.Listeners.Add(fileListener);
      }

      // AutoFlush makes Trace flush its listeners after every write.
      Trace.AutoFlush = true;
      traceSource.TraceEvent(TraceEventType.Information, 0, ProductTitle + " started.");
    }

    /// <summary>
    /// The finalizer only closes the registry handle; the singleton lives for the whole process, so
    /// this normally runs at shutdown.
    /// </summary>
    ~AppHelper()
    {
      if (currentUserRegistryKey != null)
        currentUserRegistryKey.Close();
    }

    #region App Properties

    public string ProductTitle
    {
      get
      {
        return title;
      }
    }

    public string ProductID
    {
      get
      {
        return productID;
      }
    }

    public string ProductManufacturer
    {
      get
      {
        return company;
      }
    }

    public string ProductCopyright
    {
      get
      {
        return copyright;
      }
    }

    public string ProductTrademark
    {
      get
      {
        return trademark;
      }
    }

    /// <summary>
    /// Gets the product version.
    /// </summary>
    /// <value>The version.</value>
    public string ProductVersion
    {
      get
      {
        return installerVersion;
      }
    }

    /// <summary>
    /// the version of the setup toll installed of this product
    /// </summary>
    public string SetupVersion
    {
      get { return setupVersion; }
    }

    /// <summary>
    /// Product code used for registrations
    /// </summary>
    public string SetupUpgradeCode
    {
      get { return setupUpgradeCode; }
    }

    /// <summary>
    /// Gets the path where registry settings are stored for this application
    /// </summary>
    public string RegistryPath
    {
      get { return registryPath; }
    }

    /// <summary>
    /// Per-user roaming folder joined with the subfolder chosen in the constructor, e.g.
    /// AppData\Roaming\Foo\VideoConverter_X1.
    /// </summary>
    public string ApplicationDataPath
    {
      get
      {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), appDataSubDir);
      }
    }

    public string CommonApplicationDataPath
    {
      get
      {
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), appDataSubDir);
      }
    }

    public TraceSource Tracer
    {
      get
      {
        return traceSource;
      }
    }
    #endregion App Properties

    /// <summary>
    /// AppHelpers singleton instance
    /// </summary>
    public static readonly AppHelper Instance = new AppHelper();


    /// <summary>
    /// Folder below the shared program data directory; both folders are created when an instance is
    /// constructed.
    /// </summary>
    public class CommonApplicationData
    {
      private static readonly string directory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      private string applicationFolder;
      private string companyFolder;

      public CommonApplicationData(string companyFolder, string applicationFolder) : this(companyFolder, applicationFolder, false) { }

      public CommonApplicationData(string companyFolder, string applicationFolder, bool allUsers)
      {
        this.applicationFolder = applicationFolder;
        this.companyFolder = companyFolder;

        CreateFolders(allUsers);
      }

      public string ApplicationFolderPath
      {
        get { return Path.Combine(CompanyFolderPath, applicationFolder); }
      }

      public string CompanyFolderPath
      {
        get { return Path.Combine(directory, companyFolder); }
      }

      private void CreateFolders(bool allUsers)
      {
        DirectoryInfo di;
        DirectorySecurity ds;
        FileSystemAccessRule acl;
        var identity = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

        // Only a newly created company folder gets the rule that lets built-in Users modify it; an
        // existing folder's access rules are left unchanged.
        if (!Directory.Exists(CompanyFolderPath))
        {
          di = Directory.CreateDirectory(CompanyFolderPath);
          ds = di.GetAccessControl();
          acl = new FileSystemAccessRule(identity, FileSystemRights.Modify, AccessControlType.Allow);
          bool changed;
          ds.ModifyAccessRule(AccessControlModification.Add, acl, out changed);
          di.SetAccessControl(ds);
        }

        if (!Directory.Exists(ApplicationFolderPath))
        {
          di = Directory.CreateDirectory(ApplicationFolderPath);

          if (allUsers)
          {
            ds = di.GetAccessControl();
            // InheritOnly means the Modify rule does not apply to the application folder itself,
            // only to the files and subfolders created inside it.
            acl = new FileSystemAccessRule(identity,
                                            FileSystemRights.Modify,
                                            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                            PropagationFlags.InheritOnly, AccessControlType.Allow);
            bool changed;
            ds.ModifyAccessRule(AccessControlModification.Add, acl, out changed);
            di.SetAccessControl(ds);
          }
        }
      }

      public override string ToString()
      {
        return ApplicationFolderPath;
      }
    }

    #region Registry Helper

    /// <summary>
    /// Gets default product settings path for users Software branch.
    /// </summary>
    /// <param name="subfolder">An additional folder below Application path. Normally some subsection used by this specific product</param>
    /// <param name="create">If false the folder won't be created if it doesn't already exist</param>
    /// <returns></returns>
    public string GetUserProgramDataFolder(string subfolder = null, bool create = false)
    {
      return GetFolderPath(Environment.SpecialFolder.ApplicationData, subfolder, create);
    }

    /// <summary>
    /// Gets default product settings path for all user settings.
    /// </summary>
    /// <param name="subfolder"></param>
    /// <param name="create">If false the folder won't be created if it doesn't already exist</param>
    /// <returns></returns>
    public string GetCommonProgramDataFolder(string subfolder = null, bool create = false)
    {
      return GetFolderPath(Environment.SpecialFolder.CommonApplicationData, subfolder, create);
    }

    /// <summary>
    /// Gets the folder for video 
    /// </summary>
    /// <param name="subfolder">An additional folder below Application path. Normally some subsection used by this specific product</param>
    /// <param name="create">If false the folder won't be created if it doesn't already exist</param>
    /// <returns></returns>
    public string GetCommonVideoFolder(string subfolder = null, bool create = false)
    {
      // Used as the fallback when the Shell Folders key has no "My Video" value. The subfolder and
      // create parameters are not used by this method.
      var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "My Videos");
      // CreateSubKey opens the key, creating it if needed, so the lookup never works on a null
      // key.
      using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders"))
      {
        return key.GetValue("My Video", folder) as string;
      }
    }

    /// <summary>
    /// Builds the same layout as appDataSubDir in the constructor, but under any special folder,
    /// and appends an optional subfolder.
    /// </summary>
    private string GetFolderPath(Environment.SpecialFolder folder, string subfolder = null, bool create = false)
    {
      // The result always starts at SpecialFolder\ShortCompany, e.g. C:\ProgramData\Foo.
      string RVal = Path.Combine(Environment.GetFolderPath(folder), shortCompanyName);
      AssemblyUseFeaturesAttribute attrib = (AssemblyUseFeaturesAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyUseFeaturesAttribute));
      if (attrib != null)
      {
        if (attrib.UseFeatures != null && attrib.UseFeatures.Length > 0)
        {
          string usePath = null;
          // list of features to use as spearate settings
          foreach (USE_FEATURES feature in attrib.UseFeatures)
          {
            switch (feature)
            {
              case USE_FEATURES.USE_PRODUCTCODE_FOR_SETTINGS:

                usePath = string.Format(@"{0}_{1}",
                                        title.Replace(" ", ""),
                                        setupUpgradeCode);
                break;

              case USE_FEATURES.USE_PRODUCTID_FOR_SETTINGS:
                usePath = string.Format(@"{0}_{1}",
                                        title.Replace(" ", ""),
                                        ProductID);
                break;

              default:
                usePath = title;
                break;
            }
          }
          // As in the constructor, the last feature listed decides the folder.
          RVal = Path.Combine(RVal, usePath);
        }
        else
        {
          RVal = Path.Combine(RVal, title);
        }
      }
      else
      {
        RVal = Path.Combine(RVal, title);
      }

      // now add subfolder
      if (!string.IsNullOrWhiteSpace(subfolder))
      {
        RVal = Path.Combine(RVal, subfolder);
      }

      // check if we allow to create
      if (create)
      {
        // CreateDirectory also creates any missing parent folders.
        if (!Directory.Exists(RVal))
          Directory.CreateDirectory(RVal);
      }

      return RVal;
    }


    /// <summary>
    /// Helper methods to retrieve app registry content.
    /// </summary>
    /// <param name="section">Registry product section name</param>
    /// <param name="key">Registry value name</param>
    /// <param name="registryValueKind">Expected type of the registry entry</param>
    /// <param name="defaultValue">Value has to be returned if key was not found</param>
    /// <param name="rootKeys">Which Registry Tree should be searched. If null, the CurrentUser tree will be used</param>
    /// <returns>Value found in registry key</returns>
    private object GetRegistryValue(string section, string key, RegistryValueKind registryValueKind, object defaultValue = null, RegistryKey[] rootKeys = null)
    {
      object value = null;

      if (rootKeys == null)
        rootKeys = new RegistryKey[] { Registry.CurrentUser };

      // build path
      string path = Path.Combine(registryPath, section);

      // loop over all Registry trees (e.g. LocalMachine, CurrentUser....
      foreach (var rootKey in rootKeys)
      {
        try
        {
          // open sub key if exist
          using (RegistryKey subKey = rootKey.OpenSubKey(path))
          {
            // if existen and key exists...use it
            if (subKey != null && Array.IndexOf(subKey.GetValueNames(), key) >= 0)
            {
              value = subKey.GetValue(key, defaultValue);
              if (value != null)
              {
                // A value of the wrong kind is dropped, so a later tree or the default is used.
                if (subKey.GetValueKind(key) != registryValueKind)
                {
                  Trace.WriteLine("inproper registryValueKind", "Ralbevel.Common.Registry " + Path.Combine(path, key));
                  value = null;
                }
                else
                {
                  break; // we are done we have a value and found the first one
                }
              }
            }
          }
        }
        catch (Exception e)
        {
          Trace.WriteLine(e.Message, "Ralbevel.Common.Registry " + Path.Combine(path, key));
        }
      }

      // its is ok if value is still null...but we return the default value then
      if (value == null)
      {
        value = defaultValue;
      }

      return value;
    }


    /// <summary>
    /// Set value in registry
    /// </summary>
    /// <param name="section">Section to store the value</param>
    /// <param name="key">Sub key of the section</param>
    /// <param name="registryValueKind">Type of registry entry (MULTI_SZ, SZ, DWORD...</param>
    /// <param name="value">Value to store</param>
    private void SetRegistryValue(string section, string key, RegistryValueKind registryValueKind, object value)
    {
      try
      {
        // A null section writes straight into the application key, which stays open. Otherwise
        // CreateSubKey creates the section if it is missing.
        using (RegistryKey subKey = (section == null ? null : currentUserRegistryKey.CreateSubKey(section)))
        {
          (subKey ?? currentUserRegistryKey).SetValue(key, value, registryValueKind);
        }
      }
      catch (Exception e)
      {
        // Write errors are only traced; callers get no sign that the write failed.
        Trace.WriteLine(string.Format("Error={0} Key={1} value={2} -", e.Message, key, value),
                          "Ralbevel.Common.Registry");
      }
    }

    /// <summary>
    /// Gets the registry value.
    /// </summary>
    /// <param name="section">The section.</param>
    /// <param name="key">The key.</param>
    /// <param name="defaultValue">Default value has to be returned if key was not found.</param>
    /// <returns></returns>
    public string[] GetRegistryMultiString(string section, string key, string defaultValue = null)
    {
      // The default is a single string, which never casts to string[], so when the value is
      // missing the result is null whatever default was passed.
      return GetRegistryValue(section, key, RegistryValueKind.MultiString, defaultValue) as string[];
    }

    public bool ExistsInRegistryMultiString(string section, string key, string value)
    {
      // The list is sorted in place only in memory; the stored registry order is not changed by
      // this check.
      string[] RValLst = GetRegistryMultiString(section, key);

      // have to be sorted for string.BinarySearch
      if (RValLst == null)
        return false;

      // make sure list is sorted
      Array.Sort(RValLst);

      // BinarySearch returns a negative number when the item is missing, so only index 0 and up
      // means found.
      int index = Array.BinarySearch(RValLst, value);

      // exists if > -1
      if (index > -1)
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    public void AddRegistryMultiString(string section, string key, string value)
    {
      string[] RegList = GetRegistryMultiString(section, key);

      // have to be sorted for string.BinarySearch
      if (RegList != null)
      {
        // Sorting is needed so BinarySearch can find duplicates. The sorted list with the new item
        // at the end is written back, e.g. {"b","a"} plus "c" is stored as {"a","b","c"}.
        Array.Sort<string>(RegList);

        // use binary search to identify if value already exists
        int index = Array.BinarySearch<string>(RegList, value);

        if (index > -1) // item exists nothing to do
        {
          return;
        }

        // value not found in list add to list
        Array.Resize(ref RegList, RegList.Length + 1);
        RegList[RegList.Length - 1] = value;
      }
      else
      {
        // First entry for this key: the multi-string value is created with one element.
        RegList = new string[1];
        RegList[0] = value;
      }

      SetRegistryValue(section, key, RegistryValueKind.MultiString, RegList);
    }


    /// <summary>
    /// Gets the registry value.
    /// </summary>
    /// <param name="registryRoots">The roots of the registry to search.</param>
    /// <returns></returns>
    public string GetRegistryString(string section, string key, string defaultValue = null, RegistryKey[] registryRoots = null)
    {
      // try get as string
      return GetRegistryValue(section, key, RegistryValueKind.String, defaultValue, registryRoots) as string;
    }


    /// <summary>
    /// sets a registry value
    /// </summary>
    /// <param name="section">section to store the value to</param>
    /// <param name="key">key of the value to store</param>
    /// <param name="value">value to store</param>
    public void SetRegistryString(string section, string key, string value)
    {
      SetRegistryValue(section, key, RegistryValueKind.String, value);
    }

    /// <summary>
    /// Gets the registry value.
    /// </summary>
    /// <returns></returns>
    public int GetRegistryInt(string section, string key, int defaultValue = 0)
    {
      object result = GetRegistryValue(section, key, RegistryValueKind.DWord, defaultValue);
      // The unboxing cast succeeds because a DWord value and the int default both come back as a
      // boxed int.
      return (int)result;
    }

    /// <summary>
    /// sets a registry value
    /// </summary>
    /// <param name="section">section to store the value to</param>
    /// <param name="key">key of the value to store</param>
    /// <param name="value">value to store</param>
    public void SetRegistryInt(string section, string key, int value)
    {
      SetRegistryValue(section, key, RegistryValueKind.DWord, value);
    }

    #endregion Registry Stuff

    #region files
    public string RemoveInvalidFileNameChars(string fileName)
    {
      char[] invalids = Path.GetInvalidFileNameChars();

      foreach (char invalidChar in invalids)
      {
        // Invalid characters are dropped, not replaced, e.g. "a:b?.mp4" becomes "ab.mp4".
        fileName = fileName.Replace(invalidChar.ToString(), "");
      }
      return fileName;
    }

    /// <summary>
    /// Chooses the help file by culture: first Entry_&lt;culture&gt;.&lt;ext&gt;, then a file whose
    /// name holds the culture, then en-US, then the first file found.
    /// </summary>
    private string GetHelpFileFullName(CultureInfo cultureinfo, string helpDirectory, string helpFileExtension)
    {
      helpDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, helpDirectory);
      DirectoryInfo helpSubDir = new DirectoryInfo(helpDirectory);
      // If the help subfolder is missing, the application base folder is searched instead.
      if (helpSubDir == null || !helpSubDir.Exists)
      {
        helpDirectory = AppDomain.CurrentDomain.BaseDirectory;
        helpSubDir = new DirectoryInfo(helpDirectory);
      }

      string localizedFile = null;
      bool found = false;
      // see if special set (not for this application in the moment) or not
      // get t0 info of the current loaded text file
      string langname = TranslationManager.Instance.GetString("IDS_DLG_T0_HELP_CULTURE");
      // The translation system returns the id wrapped in "!" when the entry is missing; that text
      // is not a culture name, so it is skipped.
      if (!string.IsNullOrWhiteSpace(langname) && string.Compare(langname, "!IDS_DLG_T0_HELP_CULTURE!") != 0)
      {
        try
        {
          cultureinfo = new CultureInfo(langname);
        }
        catch (Exception ex)
        {
          Trace.WriteLine(string.Format("Couldn't get culture from translation: {0}", ex.Message), "Ralbevel.ApplicationUtils.AppHelper");
        }
      }

      if (cultureinfo == null)
      {
        localizedFile = CultureInfo.CurrentUICulture.Name;
      }
      else
      {
        // A culture was supplied, so only a file for that culture may be returned; the fallback
        // files are rejected further down.
        found = true;
        localizedFile = cultureinfo.Name;
      }

      string file = Assembly.GetEntryAssembly().GetName().Name + "_" + localizedFile + "." + helpFileExtension;
      string helpFile = Path.Combine(helpDirectory, file);
      // if it doesn't exists
      if (!File.Exists(helpFile))
      {
        helpFile = null;
        // look for the first pdf file -> very unflexible...
        FileInfo[] files = helpSubDir.GetFiles("*." + helpFileExtension);
        if (files.Length > 0)
        {
          helpFile = files[0].FullName;

          // search for a helpfile with current Thread culture
          foreach (FileInfo fi in files)
          {
            // search for en-US
            if (fi.Name.Contains("en-US"))
            {
              helpFile = fi.FullName;
            }

            // A file matching the culture ends the loop at once; an en-US match is kept but may
            // still be replaced by a later culture match.
            if (fi.Name.Contains(localizedFile))
            {
              helpFile = fi.FullName;
              break;
            }
          }
        }
        else
        {
          return string.Empty;
        }
      }

      // if we need a special language file and we didn't find it, return default word document
      // the word document will contain a message that the help is not translated into his language
      if (found && !helpFile.Contains(cultureinfo.Name))
      {
        return string.Empty;
      }

      return helpFile;
    }

    /// <summary>
    /// Tries a .chm file first, then a .pdf, and opens it with the program associated with its
    /// extension. Errors are shown in a message box and never leave this method.
    /// </summary>
    public void CallHelp(CultureInfo cultureinfo, string helpDirectory = "Help")
    {
      // it's the directory of the entry assembly. Search in /help/ subfolder
      string helpFile = GetHelpFileFullName(cultureinfo, helpDirectory, "chm");

      // if not found look for pdf
      if (string.IsNullOrWhiteSpace(helpFile))
      {
        helpFile = GetHelpFileFullName(cultureinfo, helpDirectory, "pdf");
      }

      try
      {
        // ensure we did find a file
        if (string.IsNullOrWhiteSpace(helpFile))
        {
          throw new MissingComponentException(string.Format(TranslationManager.Instance.GetString("IDS_MSG_T1_FILE_NOT_FOUND"),
                                                            Assembly.GetEntryAssembly().GetName().Name + ".chm"));
        }

        // search for help files
        if (File.Exists(helpFile))
        {
          // Without UseShellExecute set to false, Process.Start on .NET Framework hands the file
          // to the shell, which opens it with the registered viewer.
          Process helpProcess = new Process();
          helpProcess.StartInfo.FileName = helpFile;
          helpProcess.Start();
          helpProcess.Dispose();
        }
        else
        {
          throw new MissingComponentException(string.Format(TranslationManager.Instance.GetString("IDS_MSG_T1_FILE_NOT_FOUND"),
                                                            helpFile));
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(Application.Current.MainWindow,
                        ex.Message,
                        System.Reflection.Assembly.GetExecutingAssembly().GetName().Name,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
      }
    }


    static private void UpdateDirectory(DirectoryInfo source, DirectoryInfo target)
    {
      try
      {
        if (!Directory.Exists(target.FullName))
        {
          Directory.CreateDirectory(target.FullName);
        }

        foreach (var fi in source.GetFiles())
        {
          // FileInfo is never null here; a missing target file reports an early LastWriteTimeUtc,
          // so it counts as older and gets copied.
          var targetFile = new FileInfo(Path.Combine(target.ToString(), fi.Name));
          if (targetFile == null || fi.LastWriteTimeUtc > targetFile.LastWriteTimeUtc)
          {
            // Only files newer in the shared folder are copied, and existing files are
            // overwritten. Files that exist only in the target stay untouched.
            fi.CopyTo(targetFile.FullName, true);
          }
        }

        // copy directories recursively
        foreach (DirectoryInfo sourceSubDir in source.GetDirectories())
        {
          DirectoryInfo targetSubDir = target.CreateSubdirectory(sourceSubDir.Name);
          UpdateDirectory(sourceSubDir, targetSubDir);
        }
      }
      catch (IOException ex)
      {
        Trace.WriteLine(string.Format("Error updating directory: {0}", ex.Message), "Ralbevel.ApplicationUtils.AppHelper");
        // "throw ex" resets the stack trace to this line; the caller only checks the exception
        // type.
        throw ex;
      }
    }

    /// <summary>
    /// Copies newer files from the shared profile folder into the user's folder. Returns 0 on
    /// success, -1 on an IO error and -2 on any other error, for example a missing source folder or
    /// denied access.
    /// </summary>
    public static int UpdateUserProfilesFolder(string sProfileDir)
    {
      DirectoryInfo pSrc;
      DirectoryInfo pTarget;

      pSrc = new DirectoryInfo(Path.Combine(AppHelper.Instance.CommonApplicationDataPath, sProfileDir));
      pTarget = new DirectoryInfo(Path.Combine(AppHelper.Instance.ApplicationDataPath, sProfileDir));

      try
      {
        UpdateDirectory(pSrc, pTarget);
      }
      catch(IOException)
      {
        return -1;
      }
      catch (Exception ex) //class should be made to throw an Exeption with statuscode and normally translated text.. for now we return -2 as "not defined Error"
      {
        Trace.WriteLine(string.Format("Error updating profiles directory: {0}", ex.Message), "Ralbevel.ApplicationUtils.AppHelper");
        return -2;
      }

      return 0;
    }
    #endregion

    public static Version GetGACVersion(string assemblyname)
    {
      // this method should be obsolete with new Appdomain AssemblyInfo
      Version RVal = null;

      //  setup the domain
      AppDomainSetup appdomainsetup = new AppDomainSetup();
      appdomainsetup.ApplicationBase = Environment.CurrentDirectory;
      appdomainsetup.DisallowBindingRedirects = false;
      appdomainsetup.DisallowCodeDownload = true;
      appdomainsetup.SandboxInterop = true;
      appdomainsetup.ConfigurationFile =
        AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

      // The assembly is loaded into a separate domain, and that domain is then unloaded once the
      // version has been read.
      AppDomain domain = AppDomain.CreateDomain("AD #2", null, appdomainsetup);

      try
      {
        Assembly asm = domain.Load(assemblyname);
        var ver = FileVersionInfo.GetVersionInfo(asm.Location);
        Trace.WriteLine(ver.FileVersion.ToString() + " (" + ver.FileDescription + ")");

        RVal = new Version(ver.FileVersion);
      }
      finally
      {
        AppDomain.Unload(domain);
      }
      
      return RVal;
    }

  }

}
