/*
 * xUnit tests that write a settings file into a fresh temp folder, load it through INIAzureStart,
 * and check parsing, defaults, refresh, saving and error messages. Dispose deletes the folder.
 * xUnit creates a new instance for each test, so every test gets its own folder.
 */
using System;
using System.IO;
using lorrevia.com.Bridge.Common;
using lorrevia.com.UCS.Watch;
using Xunit;

namespace lorrevia.com.UCS.Azure.Tests
{
  #region *** INIAzureStartTests ***

  public class INIAzureStartTests : IDisposable
  {
    private string m_FilePath;

    public INIAzureStartTests()
    {
      // A GUID-named folder for each instance keeps tests from touching each other's files.
      string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      m_FilePath = Path.Combine(folder, "UCSAzureStart.ini");
    }

    public void Dispose()
    {
      Directory.Delete(Path.GetDirectoryName(m_FilePath), true);
    }

    private INIAzureStart WriteAndLoad(params string[] inLines)
    {
      File.WriteAllLines(m_FilePath, inLines);
      return new INIAzureStart(m_FilePath);
    }

    [Fact]
    public void LoadReadsValuesListsAndDefaults()
    {
      // This covers several reading rules together. The comment line has no '=' and is skipped.
      // The key " skipserviceStart " is trimmed and matched regardless of case. " D:\\Bridge"
      // keeps its leading space. The repeated ServiceNames form a list. The test expects the two
      // C:\\Log entries, which differ only in the letter case of the check type, to count once.
      INIAzureStart ini = WriteAndLoad("FileID=UCSAZURESTART", "; comment", " skipserviceStart = True", "WebGatePort=8443",
        "RootFolderPath= D:\\Bridge", "ServiceNames=SvcA", "ServiceNames=SvcB",
        "TextFiles=C:\\Log,WindowsFileMask,,*.log", "TextFiles=C:\\Log,windowsfilemask,,*.log", "TextFiles=D:\\Log");
      Assert.True(ini.SkipServiceStart);
      Assert.Equal(8443, ini.WebGatePort);
      Assert.Equal(" D:\\Bridge", ini.RootFolderPath);
      Assert.Equal(new[] { "SvcA", "SvcB" }, ini.ServiceNames);
      Assert.Equal(2, ini.TextFiles.Length);
      Assert.Equal(INITextLogWatch_File.FileNameCheckTypeCode.WindowsFileMask, ini.TextFiles[0].FileNameCheckType);
      Assert.Equal("*.log", ini.TextFiles[0].FileNameByWindowsMask);
      Assert.Equal("D:\\Log", ini.TextFiles[1].FolderPath);
      // Neither key is in the file, so the test expects IgnoreError to default to true and the
      // setup name to equal INIResource.SetupName.
      Assert.True(ini.IgnoreError);
      Assert.Equal("SetupUCS.msi", ini.UCSSetupFileName);
      Assert.Empty(ini.ProcessNames);

      // A path that does not exist reads no lines, so every value comes from its default and the
      // FileID check passes.
      INIAzureStart missing = new INIAzureStart(m_FilePath + ".new");
      Assert.Equal("msiexec", missing.InstallerName);
      Assert.Equal(443, missing.WebGatePort);
      Assert.Empty(missing.TextFiles);
    }

    [Fact]
    public void RefreshLoadsOnlyAChangedFile()
    {
      INIAzureStart ini = WriteAndLoad("InstallerName=setup1");
      // Nothing has changed since loading, so the recorded write time still matches.
      Assert.False(ini.Refresh());
      File.WriteAllLines(m_FilePath, new[] { "InstallerName=setup2" });
      // Moving the write time a minute ahead makes the change visible even if the rewrite landed
      // in the same timestamp tick.
      File.SetLastWriteTimeUtc(m_FilePath, DateTime.UtcNow.AddMinutes(1));
      Assert.True(ini.Refresh());
      Assert.Equal("setup2", ini.InstallerName);
      // The reload recorded the new time, so a second Refresh finds nothing to do.
      Assert.False(ini.Refresh());
    }

    [Fact]
    public void SaveWritesSettingsAndKeepsOtherKeys()
    {
      // Save starts from the loaded lines, so keys it never sets, such as NodeInformationCode, and
      // both TextFiles lines are written back.
      INIAzureStart ini = WriteAndLoad("FileVersion=010200", "NodeInformationCode=42", "TextFiles=C:\\Log", "TextFiles=D:\\Log");
      ini.WebGateFQDN = "gate.example";
      ini.SkipLBBEnvironments = true;
      ini.ServiceRuntimeDLLVersions = new[] { "1.0", "2.0" };
      ini.Save();
      // Save recorded the write time it produced, so Refresh sees no change.
      Assert.False(ini.Refresh());

      INIAzureStart saved = new INIAzureStart(m_FilePath);
      Assert.Equal("gate.example", saved.WebGateFQDN);
      Assert.True(saved.SkipLBBEnvironments);
      Assert.Equal(new[] { "1.0", "2.0" }, saved.ServiceRuntimeDLLVersions);
      Assert.Equal("42", saved.NodeInformationCode);
      Assert.Equal(2, saved.TextFiles.Length);
      // Save stamps FileID even though the loaded file lacked it.
      Assert.Contains("FileID=UCSAZURESTART", File.ReadAllLines(m_FilePath));
    }

    [Fact]
    public void FileVersionTellsType1()
    {
      INIAzureStart ini = WriteAndLoad("FileID=UCSAZURESTART");
      // With no FileVersion key the default 010200 applies, which the test treats as type 1. Save
      // then stamps 010300.
      Assert.Equal("010200", ini.FileVersion);
      Assert.True(ini.IsType1);
      ini.Save();
      Assert.Equal("010300", ini.FileVersion);
      Assert.False(new INIAzureStart(m_FilePath).IsType1);
    }

    [Fact]
    public void TextFileParsesFormatsAndCompares()
    {
      // Fields by position: 0 is the quoted folder with a comma; 1 is empty, so the check type is
      // expected as RegularExpression; 2 is the pattern; 4 holds doubled quotes that turn into App
      // "log"; then UTF8, Lf and 3. The empty fields 8 and 9 give the expected 500 and 10.
      INIAzureTextFile textFile = new INIAzureTextFile("\"C:\\a,b\",,^app.*\\.log$,,\"App \"\"log\"\"\",UTF8,Lf,3,,");
      Assert.Equal("C:\\a,b", textFile.FolderPath);
      Assert.Equal(INITextLogWatch_File.FileNameCheckTypeCode.RegularExpression, textFile.FileNameCheckType);
      Assert.Equal("App \"log\"", textFile.FileDescription);
      Assert.Equal(INITextLogWatch_File.TextEncodeTypeCode.UTF8, textFile.TextEncodeType);
      Assert.Equal(LineDelimiterTypeCode.Lf, textFile.LineDelimiterType);
      Assert.Equal(3, textFile.RetryCount);
      Assert.Equal(500, textFile.RetryIntervalMilliseconds);
      Assert.Equal(10, textFile.ErrorIntervalMinutes);

      // CSVString quotes fields again as needed, so parsing it gives an equal entry and an
      // identical string.
      INIAzureTextFile copy = new INIAzureTextFile(textFile.CSVString);
      Assert.Equal(textFile.CSVString, copy.CSVString);
      Assert.Equal("C:\\a,b", copy.FolderPath);
      // The test expects Compare to hold only for arrays of equal length with matching entries.
      Assert.True(INIAzureTextFile.Compare(new[] { textFile }, new[] { copy }));
      Assert.False(INIAzureTextFile.Compare(new[] { textFile }, new[] { new INIAzureTextFile("C:\\a") }));
      Assert.False(INIAzureTextFile.Compare(new[] { textFile }, new INIAzureTextFile[0]));
    }

    [Fact]
    public void BadValuesThrowUserException()
    {
      // Messages take the form "Error INIFile " + key + ":" + raw value, from the FileID check and
      // the bool getter.
      Assert.Equal("Error INIFile FileID:OTHER", Assert.Throws<UserException>(() => WriteAndLoad("FileID=OTHER")).Message);
      Assert.Equal("Error INIFile IgnoreError:yes", Assert.Throws<UserException>(() => WriteAndLoad("IgnoreError=yes")).Message);
      Assert.Throws<UserException>(() => WriteAndLoad("WebGatePort=https"));
      // Each line puts text that cannot be parsed into one column: check type at 1, encoding at 5,
      // line delimiter at 6 and retry count at 7.
      Assert.Throws<UserException>(() => new INIAzureTextFile("C:\\Log,Glob"));
      Assert.Throws<UserException>(() => new INIAzureTextFile("C:\\Log,,,,,UTF16"));
      Assert.Throws<UserException>(() => new INIAzureTextFile("C:\\Log,,,,,,CrCr"));
      Assert.Throws<UserException>(() => new INIAzureTextFile("C:\\Log,,,,,,,x"));
    }
  }

  #endregion
}
