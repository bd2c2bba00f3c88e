/*
 * Names the three line-ending kinds a text-file setting can select.
 */
namespace lorrevia.com.Bridge.Common
{
  #region *** LineDelimiterTypeCode ***

  public enum LineDelimiterTypeCode
  {
    CrLf,
    Cr,
    Lf
  }

  #endregion
}
