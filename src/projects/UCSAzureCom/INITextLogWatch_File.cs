/*
 * Lists how a watched log file's name is matched and how its text is encoded.
 */
namespace lorrevia.com.UCS.Watch
{
  #region *** INITextLogWatch_File ***

  public class INITextLogWatch_File
  {
    public enum FileNameCheckTypeCode
    {
      RegularExpression,
      WindowsFileMask
    }

    public enum TextEncodeTypeCode
    {
      Shift_JIS,
      UTF8
    }
  }

  #endregion
}
