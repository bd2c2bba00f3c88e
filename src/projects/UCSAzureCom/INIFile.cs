/*
 * Keeps key=value lines in order of first use, and a repeated key forms a list of values. Reading
 * skips lines without '=', trims the key and keeps the value untrimmed. Lookups ignore letter
 * case. Write emits one line per value, so comments and other lines without '=' are lost.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace lorrevia.com.Bridge.Common
{
  #region *** INIFile ***

  public class INIFile
  {
    private List<INIFileEntry> m_Entries = new List<INIFileEntry>();

    public INIFile() { }

    public INIFile(string inFilePath)
    {
      if (!File.Exists(inFilePath))
      {
        return;
      }
      foreach (string line in File.ReadAllLines(inFilePath))
      {
        int index = line.IndexOf('=');
        if (index < 0)
        {
          continue;
        }
        // Only the text before the first '=' is the key, so "A=b=c" stores b=c under A.
        this[line.Substring(0, index).Trim()].AddValue(line.Substring(index + 1));
      }
    }

    public INIFileEntry this[string inKey]
    {
      get
      {
        foreach (INIFileEntry entry in m_Entries)
        {
          if (string.Equals(entry.Key, inKey, StringComparison.OrdinalIgnoreCase))
          {
            return entry;
          }
        }
        // An unknown key gets a detached entry that joins the file only when a value is added or
        // set, so reads never add keys.
        return new INIFileEntry(this, inKey);
      }
    }

    internal void Attach(INIFileEntry inEntry)
    {
      if (!m_Entries.Contains(inEntry))
      {
        m_Entries.Add(inEntry);
      }
    }

    public void Write(string inFilePath)
    {
      List<string> lines = new List<string>();
      foreach (INIFileEntry entry in m_Entries)
      {
        foreach (string value in entry.Params)
        {
          lines.Add(entry.Key + "=" + value);
        }
      }
      File.WriteAllLines(inFilePath, lines);
    }
  }

  #endregion
}
