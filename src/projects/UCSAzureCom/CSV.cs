/*
 * Splits one comma-separated line into fields and joins fields back into a line, quoting where
 * needed. A line produced by Plain parses back to the same fields, and null items come out as
 * empty fields.
 */
using System.Collections.Generic;
using System.Text;

namespace lorrevia.com.Bridge.Common
{
  #region *** CSV ***

  public class CSV
  {
    /// <summary>
    /// A field containing any of these characters must be wrapped in quotes by Plain, or it would
    /// split or break the line when parsed again.
    /// </summary>
    private static readonly char[] c_QuoteNeeded = new char[] { ',', '"', '\r', '\n' };

    private string[] m_Items;

    public CSV(int inCount)
    {
      m_Items = new string[inCount];
      for (int i = 0; i < inCount; i++)
      {
        m_Items[i] = string.Empty;
      }
    }

    /// <summary>
    /// A quote switches quoted mode on and off without being kept, and a doubled quote inside
    /// quotes yields one quote character. For example, a,"b,""c""" parses to the fields a and
    /// b,"c".
    /// </summary>
    public CSV(string inLine)
    {
      List<string> items = new List<string>();
      StringBuilder item = new StringBuilder();
      bool quoted = false;
      for (int i = 0; i < inLine.Length; i++)
      {
        char c = inLine[i];
        if (quoted)
        {
          if (c != '"')
          {
            item.Append(c);
          }
          else if ((i + 1 < inLine.Length) && (inLine[i + 1] == '"'))
          {
            item.Append(c);
            i++;
          }
          else
          {
            quoted = false;
          }
        }
        else if (c == '"')
        {
          quoted = true;
        }
        else if (c == ',')
        {
          items.Add(item.ToString());
          item.Clear();
        }
        else
        {
          item.Append(c);
        }
      }
      // The last field is always added, so an empty line yields one empty field and "a," yields
      // two.
      items.Add(item.ToString());
      m_Items = items.ToArray();
    }

    public string[] Items { get { return m_Items; } }

    public string this[int inIndex] { get { return m_Items[inIndex]; } set { m_Items[inIndex] = value; } }

    public string Plain
    {
      get
      {
        string[] fields = new string[m_Items.Length];
        for (int i = 0; i < m_Items.Length; i++)
        {
          fields[i] = m_Items[i] ?? string.Empty;
          if (fields[i].IndexOfAny(c_QuoteNeeded) >= 0)
          {
            fields[i] = "\"" + fields[i].Replace("\"", "\"\"") + "\"";
          }
        }
        return string.Join(",", fields);
      }
    }
  }

  #endregion
}
