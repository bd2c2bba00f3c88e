/*
 * Loads the settings file named by the first argument and prints every public property through
 * reflection. It then prints each text-file entry under its own heading. If the second argument is
 * "--save", it writes the file back and shows the version that was stamped.
 */
using System;
using System.Reflection;

namespace lorrevia.com.UCS.Azure.Example
{
  #region *** Program ***

  public static class Program
  {
    public static void Main(string[] inArgs)
    {
      INIAzureStart ini = new INIAzureStart(inArgs[0]);
      PrintProperties(ini, string.Empty);
      foreach (INIAzureTextFile textFile in ini.TextFiles)
      {
        Console.WriteLine("TextFile:");
        PrintProperties(textFile, "  ");
      }
      if ((inArgs.Length > 1) && (inArgs[1] == "--save"))
      {
        ini.Save();
        Console.WriteLine("Saved, FileVersion = " + ini.FileVersion);
      }
    }

    private static void PrintProperties(object inSettings, string inIndent)
    {
      foreach (PropertyInfo property in inSettings.GetType().GetProperties())
      {
        object value = property.GetValue(inSettings);
        if (value is string[] values)
        {
          value = string.Join(" | ", values);
        }
        // Text-file arrays are left out here because Main prints each entry separately with an
        // indent.
        if (!(value is INIAzureTextFile[]))
        {
          Console.WriteLine(inIndent + property.Name + " = " + value);
        }
      }
    }
  }

  #endregion
}
