namespace lorrevia.com.Bridge.Common
{
  public enum LineDelimiterTypeCode
  {
    CrLf,
    Cr,
    Lf
  }
}
