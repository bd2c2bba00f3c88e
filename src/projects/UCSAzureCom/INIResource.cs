/*
 * Holds the setup package name used as a default file name.
 */
namespace lorrevia.com.UCS.Common
{
  #region *** INIResource ***

  public static class INIResource
  {
    public const string SetupName = "SetupUCS.msi";
  }

  #endregion
}
