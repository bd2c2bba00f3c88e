/*
 * Holds one key and its values for its owning INIFile. Any write attaches the entry to the owner
 * so that the entry is written out. The single-value getters read the first value and return the
 * default when there is none. The bool and int getters throw UserException showing the key and the
 * raw text.
 */
using System.Collections.Generic;

namespace lorrevia.com.Bridge.Common
{
  #region *** INIFileEntry ***

  public class INIFileEntry
  {
    private INIFile m_Owner;
    private string m_Key;
    private List<string> m_Values = new List<string>();

    internal INIFileEntry(INIFile inOwner, string inKey)
    {
      m_Owner = inOwner;
      m_Key = inKey;
    }

    internal void AddValue(string inValue)
    {
      m_Values.Add(inValue);
      // Attach ignores an entry that is already listed, so a repeated key stays in one place.
      m_Owner.Attach(this);
    }

    internal string Key { get { return m_Key; } }

    public string[] Params
    {
      get { return m_Values.ToArray(); }
      set
      {
        m_Values.Clear();
        if (value != null)
        {
          m_Values.AddRange(value);
        }
        // Setting even a null or empty array attaches the entry, which then writes no lines.
        m_Owner.Attach(this);
      }
    }

    public string GetStringSingleValue(string inDefault)
    {
      if (m_Values.Count == 0)
      {
        return inDefault;
      }
      return m_Values[0];
    }

    public bool GetBoolSingleValue(bool inDefault)
    {
      bool result = inDefault;
      // bool.TryParse accepts True or false in any letter case, so "yes" throws "Error INIFile
      // IgnoreError:yes".
      if ((m_Values.Count > 0) && !bool.TryParse(m_Values[0], out result))
      {
        throw new UserException("Error INIFile " + m_Key + ":" + m_Values[0]);
      }
      return result;
    }

    public int GetIntSingleValue(int inDefault)
    {
      int result = inDefault;
      if ((m_Values.Count > 0) && !int.TryParse(m_Values[0], out result))
      {
        throw new UserException("Error INIFile " + m_Key + ":" + m_Values[0]);
      }
      return result;
    }

    public void SetStringSingleValue(string inValue)
    {
      Params = new string[] { inValue };
    }

    public void SetBoolSingleValue(bool inValue)
    {
      SetStringSingleValue(inValue.ToString());
    }

    public void SetIntSingleValue(int inValue)
    {
      SetStringSingleValue(inValue.ToString());
    }
  }

  #endregion
}
