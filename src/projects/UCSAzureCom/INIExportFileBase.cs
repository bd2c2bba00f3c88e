/*
 * Base class for settings files that are marked by a FileID key, with subclasses supplying the ID
 * and the version defaults. LoadFile parses into a new INIFile and rejects a wrong FileID before
 * replacing any state. Refresh reloads only when the file's UTC write time differs from the
 * recorded one. Save stamps the ID and versions, writes the file and records the new time.
 * FilePath must be set before any of these calls.
 */
using System;
using System.IO;
using lorrevia.com.Bridge.Common;

namespace lorrevia.com.UCS.Common
{
  #region *** INIExportFileBase ***

  public abstract class INIExportFileBase
  {
    public abstract string DefaultFileName { get; }
    protected abstract string FileIDValue { get; }
    protected abstract string DefaultFileVersion { get; }
    protected abstract string CurrentFileVersion { get; }
    protected abstract string DefaultUCSVersion { get; }

    private const string c_FileID = "FileID";
    private const string c_FileVersion = "FileVersion";
    private const string c_UCSVersion = "UCSVersion";

    private string m_FilePath;
    private INIFile m_INIFile = new INIFile();
    private string m_FileVersion;
    private string m_UCSVersion;
    private DateTime m_LastWriteTime;

    public virtual void Reload()
    {
      LoadFile();
    }

    public virtual bool Refresh()
    {
      if (File.GetLastWriteTimeUtc(m_FilePath) == m_LastWriteTime)
      {
        return false;
      }
      LoadFile();
      return true;
    }

    public virtual void Save()
    {
      // Saving always upgrades the stamped version to the current one, whatever version was
      // loaded.
      m_FileVersion = CurrentFileVersion;
      m_INIFile[c_FileID].SetStringSingleValue(FileIDValue);
      m_INIFile[c_FileVersion].SetStringSingleValue(m_FileVersion);
      m_INIFile[c_UCSVersion].SetStringSingleValue(m_UCSVersion);
      m_INIFile.Write(m_FilePath);
      // Recording the time right after writing means a Refresh just after Save returns false.
      m_LastWriteTime = File.GetLastWriteTimeUtc(m_FilePath);
    }

    private void LoadFile()
    {
      DateTime lastWriteTime = File.GetLastWriteTimeUtc(m_FilePath);
      INIFile iniFile = new INIFile(m_FilePath);
      // A missing FileID key falls back to the expected value, so a file without it, or an absent
      // file, is accepted.
      string fileID = iniFile[c_FileID].GetStringSingleValue(FileIDValue);
      if (fileID != FileIDValue)
      {
        throw new UserException("Error INIFile FileID:" + fileID);
      }
      // The content is replaced only after the check, so a rejected file leaves the earlier
      // settings in place.
      m_INIFile = iniFile;
      m_FileVersion = iniFile[c_FileVersion].GetStringSingleValue(DefaultFileVersion);
      m_UCSVersion = iniFile[c_UCSVersion].GetStringSingleValue(DefaultUCSVersion);
      m_LastWriteTime = lastWriteTime;
    }

    public string FilePath { get { return m_FilePath; } set { m_FilePath = value; } }
    public string FileVersion { get { return m_FileVersion; } }
    protected INIFile INIFile { get { return m_INIFile; } }
  }

  #endregion
}
