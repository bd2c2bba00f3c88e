/*
 * Loads a startup settings INI file into typed fields and writes the editable ones back. Reload
 * and Refresh let the base class read the file first, then doLoad copies each key into a field,
 * using a default when the key gives none. Multi-value keys come back as string arrays. TextFiles
 * entries are each parsed into an INIAzureTextFile record, and entries whose normalised CSV form
 * matches an earlier one are dropped. Save writes only the keys from IgnoreError through
 * UCSDownloadFileName into the INI data before the base class persists it; the values from
 * NodeInformationCode onward are loaded but not written.
 */
using System;
using System.Collections.Generic;
using lorrevia.com.Bridge.Common;
using lorrevia.com.UCS.Common;
using lorrevia.com.UCS.Watch;

namespace lorrevia.com.UCS.Azure
{
  #region *** INIAzureStart ***

  /// <summary>
  /// Each setting is a key-name constant paired with a backing field or auto-property. The same key
  /// constant is used by doLoad to read the value and, for the editable settings, by Save to write
  /// it.
  /// </summary>
  public class INIAzureStart : INIExportFileBase
  {
    public override string DefaultFileName { get { return "UCSAzureStart.ini"; } }
    protected override string FileIDValue { get { return "UCSAZURESTART"; } }
    /// <summary>
    /// Version strings are six digits that FileVersionTypeNumber parses as an integer. "010200"
    /// becomes 10200 and "010300" becomes 10300, and IsType1 compares against that number.
    /// </summary>
    protected override string DefaultFileVersion { get { return "010200"; } }
    protected override string CurrentFileVersion { get { return "010300"; } }
    protected override string DefaultUCSVersion { get { return "010200"; } }

    private const string c_IgnoreError = "IgnoreError";
    private bool m_IgnoreError;

    private const string c_SkipServerEnvironments = "SkipServerEnvironments";
    private bool m_SkipServerEnvironments;

    private const string c_SkipUCSModuleInstall = "SkipUCSModuleInstall";
    private bool m_SkipUCSModuleInstall;

    private const string c_SkipUCSEnvironments = "SkipUCSEnvironments";
    private bool m_SkipUCSEnvironments;

    private const string c_SkipLBBModuleInstall = "SkipLBBModuleInstall";
    private bool m_SkipLBBModuleInstall;

    private const string c_SkipLBBEnvironments = "SkipLBBEnvironments";
    private bool m_SkipLBBEnvironments;

    private const string c_SkipServiceStart = "SkipServiceStart";
    private bool m_SkipServiceStart;

    private const string c_RootFolderPath = "RootFolderPath";
    private string m_RootFolderPath;

    private const string c_ServiceRuntimeDLLVersions = "ServiceRuntimeDLLVersions";
    private string[] m_ServiceRuntimeDLLVersions;

    private const string c_InstallerName = "InstallerName";
    private string m_InstallerName;

    private const string c_InstallerArgument = "InstallerArgument";
    private string m_InstallerArgument;

    private const string c_UCSSetupFileName = "UCSSetupFileName";
    private string m_UCSSetupFileName;

    private const string c_UseMSIVersionCheck = "UseMSIVersionCheck";
    private bool m_UseMSIVersionCheck;

    private const string c_LBBSetupFileName = "LBBSetupFileName";
    private string m_LBBSetupFileName;

    private const string c_UCSRootFolderPath = "UCSRootFolderPath";
    private string m_UCSRootFolderPath;

    /// <summary>
    /// These two keys have no backing fields because WebGateFQDN and WebGatePort are
    /// auto-properties that doLoad and Save use directly.
    /// </summary>
    private const string c_WebGateFQDN = "WebGateFQDN";
    private const string c_WebGatePort = "WebGatePort";

    private const string c_UCSDownloadFileName = "UCSDownloadFileName";
    private string m_UCSDownloadFileName;

    private const string c_NodeInformationCode = "NodeInformationCode";
    private string m_NodeInformationCode;

    private const string c_NodeInstanceNamePattern = "NodeInstanceNamePattern";
    private string m_NodeInstanceNamePattern;

    private const string c_WatchEventRaisings = "WatchEventRaisings";
    private string[] m_WatchEventRaisings;

    private const string c_EventLogFilters = "EventLogFilters";
    private string[] m_EventLogFilters;

    private const string c_TextFiles = "TextFiles";
    /// <summary>
    /// Holds the TextFiles entries after parsing and de-duplication, in the order they first appear
    /// in the file.
    /// </summary>
    private INIAzureTextFile[] m_TextFiles;

    private const string c_ServiceNames = "ServiceNames";
    private string[] m_ServiceNames;

    private const string c_ProcessNames = "ProcessNames";
    private string[] m_ProcessNames;

    private const string c_SQLServerWatch = "SQLServerWatch";
    private string m_SQLServerWatch;

    public INIAzureStart() { }

    /// <summary>
    /// FilePath is assigned before Reload because the load goes through the base class, which reads
    /// from that path.
    /// </summary>
    public INIAzureStart(string inFilePath)
    {
      FilePath = inFilePath;
      Reload();
    }

    public override void Reload()
    {
      // The base class runs first so INIFile holds the file's current contents before doLoad reads
      // any key from it.
      base.Reload();
      doLoad();
    }

    public override bool Refresh()
    {
      // Fields are reloaded only when the base class reports a refresh. On false, the values from
      // the previous load stay in place.
      if (base.Refresh())
      {
        doLoad();
        return true;
      }
      return false;
    }

    /// <summary>
    /// Copies every key into its field. IgnoreError and UseMSIVersionCheck default to true and the
    /// other switches default to false. Any UserException from a malformed TextFiles entry
    /// propagates, so Reload, Refresh and the path constructor can throw.
    /// </summary>
    private void doLoad()
    {
      m_IgnoreError = INIFile[c_IgnoreError].GetBoolSingleValue(true);
      m_SkipServerEnvironments = INIFile[c_SkipServerEnvironments].GetBoolSingleValue(false);
      m_SkipUCSModuleInstall = INIFile[c_SkipUCSModuleInstall].GetBoolSingleValue(false);
      m_SkipUCSEnvironments = INIFile[c_SkipUCSEnvironments].GetBoolSingleValue(false);
      m_SkipLBBModuleInstall = INIFile[c_SkipLBBModuleInstall].GetBoolSingleValue(false);
      m_SkipLBBEnvironments = INIFile[c_SkipLBBEnvironments].GetBoolSingleValue(false);
      m_SkipServiceStart = INIFile[c_SkipServiceStart].GetBoolSingleValue(false);
      m_RootFolderPath = INIFile[c_RootFolderPath].GetStringSingleValue(@"C:\AppBridge");
      m_ServiceRuntimeDLLVersions = INIFile[c_ServiceRuntimeDLLVersions].Params;
      m_InstallerName = INIFile[c_InstallerName].GetStringSingleValue("msiexec");
      // The default argument string embeds the literal token %setupfilename%, kept as text here.
      m_InstallerArgument = INIFile[c_InstallerArgument].GetStringSingleValue(@"/i %setupfilename% /qn");
      m_UCSSetupFileName = INIFile[c_UCSSetupFileName].GetStringSingleValue(INIResource.SetupName);
      m_LBBSetupFileName = INIFile[c_LBBSetupFileName].GetStringSingleValue("SetupLBBNCSRV.msi");
      m_UseMSIVersionCheck = INIFile[c_UseMSIVersionCheck].GetBoolSingleValue(true);
      m_UCSRootFolderPath = INIFile[c_UCSRootFolderPath].GetStringSingleValue(@"C:\AppBridgeMonitor");
      WebGateFQDN = INIFile[c_WebGateFQDN].GetStringSingleValue(string.Empty);
      WebGatePort = INIFile[c_WebGatePort].GetIntSingleValue(443);
      m_UCSDownloadFileName = INIFile[c_UCSDownloadFileName].GetStringSingleValue("UCSDownload.ini");
      m_NodeInformationCode = INIFile[c_NodeInformationCode].GetStringSingleValue("10000000");
      // The default pattern is stored unchanged with its %...% tokens, and this class does not
      // expand them.
      m_NodeInstanceNamePattern = INIFile[c_NodeInstanceNamePattern].GetStringSingleValue(@"%ComputerName%[%UCSBootTime_UTC%]");
      m_WatchEventRaisings = INIFile[c_WatchEventRaisings].Params;
      m_EventLogFilters = INIFile[c_EventLogFilters].Params;
      // A fresh list is built on each load, so entries removed from the file disappear from
      // TextFiles after a Reload or Refresh.
      List<INIAzureTextFile> textFileList = new List<INIAzureTextFile>();
      foreach (string param in INIFile[c_TextFiles].Params)
      {
        AddAzureTextFile(textFileList, param);
      }
      m_TextFiles = textFileList.ToArray();
      m_ServiceNames = INIFile[c_ServiceNames].Params;
      m_ProcessNames = INIFile[c_ProcessNames].Params;
      m_SQLServerWatch = INIFile[c_SQLServerWatch].GetStringSingleValue(string.Empty);
    }

    /// <summary>
    /// Parses the entry first and then compares normalised CSV strings rather than raw text. For
    /// example, "C:\Logs" and "C:\Logs,RegularExpression" both fill in defaults for the missing
    /// fields and serialise identically, so the second is skipped. The first occurrence wins, and
    /// each add scans the whole list.
    /// </summary>
    private void AddAzureTextFile(List<INIAzureTextFile> inINIAzureTextFileList, string inCSVString)
    {
      INIAzureTextFile azureTextFile = new INIAzureTextFile(inCSVString);
      foreach (INIAzureTextFile textFile in inINIAzureTextFileList)
      {
        if (textFile.CSVString == azureTextFile.CSVString)
        {
          return;
        }
      }
      inINIAzureTextFileList.Add(azureTextFile);
    }

    /// <summary>
    /// The INI data is updated first and base.Save is called last, so the persisted file contains
    /// these values.
    /// </summary>
    public override void Save()
    {
      INIFile[c_IgnoreError].SetBoolSingleValue(m_IgnoreError);
      INIFile[c_SkipServerEnvironments].SetBoolSingleValue(m_SkipServerEnvironments);
      INIFile[c_SkipUCSModuleInstall].SetBoolSingleValue(m_SkipUCSModuleInstall);
      INIFile[c_SkipUCSEnvironments].SetBoolSingleValue(m_SkipUCSEnvironments);
      INIFile[c_SkipLBBModuleInstall].SetBoolSingleValue(m_SkipLBBModuleInstall);
      INIFile[c_SkipLBBEnvironments].SetBoolSingleValue(m_SkipLBBEnvironments);
      INIFile[c_SkipServiceStart].SetBoolSingleValue(m_SkipServiceStart);
      INIFile[c_RootFolderPath].SetStringSingleValue(m_RootFolderPath);
      INIFile[c_ServiceRuntimeDLLVersions].Params = m_ServiceRuntimeDLLVersions;
      INIFile[c_InstallerName].SetStringSingleValue(m_InstallerName);
      INIFile[c_InstallerArgument].SetStringSingleValue(m_InstallerArgument);
      INIFile[c_UCSSetupFileName].SetStringSingleValue(m_UCSSetupFileName);
      INIFile[c_LBBSetupFileName].SetStringSingleValue(m_LBBSetupFileName);
      INIFile[c_UseMSIVersionCheck].SetBoolSingleValue(m_UseMSIVersionCheck);
      INIFile[c_UCSRootFolderPath].SetStringSingleValue(m_UCSRootFolderPath);
      INIFile[c_WebGateFQDN].SetStringSingleValue(WebGateFQDN);
      INIFile[c_WebGatePort].SetIntSingleValue(WebGatePort);
      INIFile[c_UCSDownloadFileName].SetStringSingleValue(m_UCSDownloadFileName);
      base.Save();
    }

    /// <summary>
    /// True for files whose version number is below 10300. For example, "010200" gives 10200, which
    /// is true, while "010300" gives 10300, which is false.
    /// </summary>
    public bool IsType1
    {
      get
      {
        if (FileVersionTypeNumber < 10300)
        {
          return true;
        }
        return false;
      }
    }

    public int FileVersionTypeNumber
    {
      // int.Parse throws if FileVersion is not numeric, and leading zeros are dropped in the
      // result.
      get { return int.Parse(FileVersion); }
    }

    public bool IgnoreError { get { return m_IgnoreError; } set { m_IgnoreError = value; } }
    public bool SkipServerEnvironments { get { return m_SkipServerEnvironments; } set { m_SkipServerEnvironments = value; } }
    public bool SkipUCSModuleInstall { get { return m_SkipUCSModuleInstall; } set { m_SkipUCSModuleInstall = value; } }
    public bool SkipUCSEnvironments { get { return m_SkipUCSEnvironments; } set { m_SkipUCSEnvironments = value; } }
    public bool SkipLBBModuleInstall { get { return m_SkipLBBModuleInstall; } set { m_SkipLBBModuleInstall = value; } }
    public bool SkipLBBEnvironments { get { return m_SkipLBBEnvironments; } set { m_SkipLBBEnvironments = value; } }
    public bool SkipServiceStart { get { return m_SkipServiceStart; } set { m_SkipServiceStart = value; } }
    public string RootFolderPath { get { return m_RootFolderPath; } set { m_RootFolderPath = value; } }
    public string[] ServiceRuntimeDLLVersions { get { return m_ServiceRuntimeDLLVersions; } set { m_ServiceRuntimeDLLVersions = value; } }
    public string InstallerName { get { return m_InstallerName; } set { m_InstallerName = value; } }
    public string InstallerArgument { get { return m_InstallerArgument; } set { m_InstallerArgument = value; } }
    public string UCSSetupFileName { get { return m_UCSSetupFileName; } set { m_UCSSetupFileName = value; } }
    public bool UseMSIVersionCheck { get { return m_UseMSIVersionCheck; } set { m_UseMSIVersionCheck = value; } }
    public string LBBSetupFileName { get { return m_LBBSetupFileName; } set { m_LBBSetupFileName = value; } }
    public string UCSRootFolderPath { get { return m_UCSRootFolderPath; } set { m_UCSRootFolderPath = value; } }
    public string WebGateFQDN { get; set; }
    public int WebGatePort { get; set; }
    public string UCSDownloadFileName { get { return m_UCSDownloadFileName; } set { m_UCSDownloadFileName = value; } }

    //ReadOnly
    public string NodeInformationCode { get { return m_NodeInformationCode; } }
    public string NodeInstanceNamePattern { get { return m_NodeInstanceNamePattern; } }
    /// <summary>
    /// Returns the stored array itself, so no copy is made on each read.
    /// </summary>
    public string[] WatchEventRaisings { get { return m_WatchEventRaisings; } }
    public string[] EventLogFilters { get { return m_EventLogFilters; } }
    public INIAzureTextFile[] TextFiles { get { return m_TextFiles; } }
    public string[] ServiceNames { get { return m_ServiceNames; } }
    public string[] ProcessNames { get { return m_ProcessNames; } }
    public string SQLServerWatch { get { return m_SQLServerWatch; } }
  }

  #endregion

  #region *** INIAzureTextFile ***

  /// <summary>
  /// Holds one TextFiles entry, parsed from and rebuilt into a ten-field CSV record: folder,
  /// name-check type, pattern, Windows mask, description, encoding, line delimiter, retry count,
  /// retry interval and error interval.
  /// </summary>
  public class INIAzureTextFile
  {
    /// <summary>
    /// Comparison is positional and uses the normalised CSVString of each entry. The same entries
    /// in a different order compare as unequal, and arrays of different lengths return false before
    /// any element is read.
    /// </summary>
    public static bool Compare(INIAzureTextFile[] inData1, INIAzureTextFile[] inData2)
    {
      if (inData1.Length != inData2.Length)
      {
        return false;
      }
      for (int i = 0; i < inData1.Length; i++)
      {
        if (inData1[i].CSVString != inData2[i].CSVString)
        {
          return false;
        }
      }
      return true;
    }

    private string m_FolderPath;
    private INITextLogWatch_File.FileNameCheckTypeCode m_FileNameCheckType;
    private string m_FileNamePattern;
    private string m_FileNameByWindowsMask;
    private string m_FileDescription;
    private INITextLogWatch_File.TextEncodeTypeCode m_TextEncodeType;
    private LineDelimiterTypeCode m_LineDelimiterType;
    private int m_RetryCount;
    private int m_RetryIntervalMilliseconds;
    private int m_ErrorIntervalMinutes;

    /// <summary>
    /// Parsing goes through the CSVString setter, so the constructor throws a UserException for an
    /// unknown enum name or a non-numeric count.
    /// </summary>
    public INIAzureTextFile(string inCSVString)
    {
      CSVString = inCSVString;
    }

    public string CSVString 
    {
      // Always emits all ten fields in a fixed order, with enums written by their names. This
      // makes entries that differ only in omitted or defaulted fields, or in letter case or
      // spacing of enum names, serialise to the same string.
      get
      {
        CSV csv = new CSV(10);
        csv[0] = m_FolderPath;
        csv[1] = m_FileNameCheckType.ToString();
        csv[2] = m_FileNamePattern;
        csv[3] = m_FileNameByWindowsMask;
        csv[4] = m_FileDescription;
        csv[5] = m_TextEncodeType.ToString();
        csv[6] = m_LineDelimiterType.ToString();
        csv[7] = m_RetryCount.ToString();
        csv[8] = m_RetryIntervalMilliseconds.ToString();
        csv[9] = m_ErrorIntervalMinutes.ToString();
        return csv.Plain;
      }
      set
      {
        // Defaults are reset first so any trailing fields the string omits keep their default
        // values rather than values left over from an earlier assignment.
        ClearRecord();
        CSV csv = new CSV(value);
        // Each field is guarded by the item count. For example, a three-item string such as
        // "D:\Log,WindowsFileMask,^a.*" sets the folder, check type and pattern, then returns with
        // the other seven fields at their defaults.
        if (csv.Items.Length < 1)
        {
          return;
        }
        m_FolderPath = csv[0];

        if (csv.Items.Length < 2)
        {
          return;
        }
        m_FileNameCheckType = GetFileNameCheckType(csv[1]);

        if (csv.Items.Length < 3)
        {
          return;
        }
        m_FileNamePattern = csv[2];

        if (csv.Items.Length < 4)
        {
          return;
        }
        m_FileNameByWindowsMask = csv[3];

        if (csv.Items.Length < 5)
        {
          return;
        }
        m_FileDescription = csv[4];

        if (csv.Items.Length < 6)
        {
          return;
        }
        m_TextEncodeType = GetTextEncodeType(csv[5]);

        if (csv.Items.Length < 7)
        {
          return;
        }
        m_LineDelimiterType = GetLineDelimiterType(csv[6]);

        if (csv.Items.Length < 8)
        {
          return;
        }
        // An empty field keeps the default of 10. Any other text that does not parse as an integer
        // aborts parsing with a UserException naming the bad value.
        if ((csv[7].Length > 0) && !int.TryParse(csv[7], out m_RetryCount))
        {
          throw new UserException("Error INIFile TextFiles RetryCount:" + csv[7]);
        }

        if (csv.Items.Length < 9)
        {
          return;
        }
        // An empty field keeps the default of 500 milliseconds, and non-numeric text throws.
        if ((csv[8].Length > 0) && !int.TryParse(csv[8], out m_RetryIntervalMilliseconds))
        {
          throw new UserException("Error INIFile TextFiles RetryIntervalMilliseconds:" + csv[8]);
        }

        if (csv.Items.Length < 10)
        {
          return;
        }
        // An empty field keeps the default of 10 minutes, and non-numeric text throws. This is the
        // last field read, so any items beyond the tenth are ignored.
        if ((csv[9].Length > 0) && !int.TryParse(csv[9], out m_ErrorIntervalMinutes))
        {
          throw new UserException("Error INIFile TextFiles ErrorIntervalMinutes:" + csv[9]);
        }
      }
    }

    /// <summary>
    /// These defaults are what an omitted or empty field ends up as, and they are what the
    /// CSVString getter emits for such fields.
    /// </summary>
    private void ClearRecord()
    {
      m_FolderPath = string.Empty;
      m_FileNameCheckType = INITextLogWatch_File.FileNameCheckTypeCode.RegularExpression;
      m_FileNamePattern = string.Empty;
      m_FileNameByWindowsMask = string.Empty;
      m_FileDescription = string.Empty;
      m_TextEncodeType = INITextLogWatch_File.TextEncodeTypeCode.Shift_JIS;
      m_LineDelimiterType = LineDelimiterTypeCode.CrLf;
      m_RetryCount = 10;
      m_RetryIntervalMilliseconds = 500;
      m_ErrorIntervalMinutes = 10;
    }

    /// <summary>
    /// Matching ignores surrounding whitespace and letter case, and blank input gives
    /// RegularExpression. Unrecognised text throws with the original untrimmed value in the
    /// message.
    /// </summary>
    private INITextLogWatch_File.FileNameCheckTypeCode GetFileNameCheckType(string inData)
    {
      string trimmedData = inData.Trim();
      if (trimmedData.Length == 0)
      {
        return INITextLogWatch_File.FileNameCheckTypeCode.RegularExpression;
      }
      string lowerData = trimmedData.ToLower();
      if (lowerData == "regularexpression")
      {
        return INITextLogWatch_File.FileNameCheckTypeCode.RegularExpression;
      }
      if (lowerData == "windowsfilemask")
      {
        return INITextLogWatch_File.FileNameCheckTypeCode.WindowsFileMask;
      }
      throw new UserException("Error INIFile TextFiles FileNameCheckType:" + inData);
    }

    /// <summary>
    /// Only "shift_jis" and "utf8" are recognised, so a spelling such as "utf-8" throws. Blank
    /// input gives Shift_JIS.
    /// </summary>
    private INITextLogWatch_File.TextEncodeTypeCode GetTextEncodeType(string inData)
    {
      string trimmedData = inData.Trim();
      if (trimmedData.Length == 0)
      {
        return INITextLogWatch_File.TextEncodeTypeCode.Shift_JIS;
      }
      string lowerData = trimmedData.ToLower();
      if (lowerData == "shift_jis")
      {
        return INITextLogWatch_File.TextEncodeTypeCode.Shift_JIS;
      }
      if (lowerData == "utf8")
      {
        return INITextLogWatch_File.TextEncodeTypeCode.UTF8;
      }
      throw new UserException("Error INIFile TextFiles TextEncodeType:" + inData);
    }

    /// <summary>
    /// Accepts "crlf", "cr" or "lf" in any case, and blank input gives CrLf. Anything else throws.
    /// </summary>
    private LineDelimiterTypeCode GetLineDelimiterType(string inData)
    {
      string trimmedData = inData.Trim();
      if (trimmedData.Length == 0)
      {
        return LineDelimiterTypeCode.CrLf;
      }
      string lowerData = trimmedData.ToLower();
      if (lowerData == "crlf")
      {
        return LineDelimiterTypeCode.CrLf;
      }
      if (lowerData == "cr")
      {
        return LineDelimiterTypeCode.Cr;
      }
      if (lowerData == "lf")
      {
        return LineDelimiterTypeCode.Lf;
      }
      throw new UserException("Error INIFile TextFiles LineDelimiterType:" + inData);
    }

    /// <summary>
    /// The setters change the fields directly, and the CSVString getter rebuilds from them, so
    /// edits made here show up in the serialised form.
    /// </summary>
    public string FolderPath { get { return m_FolderPath; } set { m_FolderPath = value; } }
    public INITextLogWatch_File.FileNameCheckTypeCode FileNameCheckType { get { return m_FileNameCheckType; } set { m_FileNameCheckType = value; } }
    public string FileNamePattern { get { return m_FileNamePattern; } set { m_FileNamePattern = value; } }
    public string FileNameByWindowsMask { get { return m_FileNameByWindowsMask; } set { m_FileNameByWindowsMask = value; } }
    public string FileDescription { get { return m_FileDescription; } set { m_FileDescription = value; } }
    public INITextLogWatch_File.TextEncodeTypeCode TextEncodeType { get { return m_TextEncodeType; } set { m_TextEncodeType = value; } }
    public LineDelimiterTypeCode LineDelimiterType { get { return m_LineDelimiterType; } set { m_LineDelimiterType = value; } }
    public int RetryCount { get { return m_RetryCount; } set { m_RetryCount = value; } }
    public int RetryIntervalMilliseconds { get { return m_RetryIntervalMilliseconds; } set { m_RetryIntervalMilliseconds = value; } }
    public int ErrorIntervalMinutes { get { return m_ErrorIntervalMinutes; } set { m_ErrorIntervalMinutes = value; } }
  }

  #endregion
}
