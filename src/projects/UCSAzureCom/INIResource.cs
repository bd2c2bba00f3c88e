namespace lorrevia.com.UCS.Common
{
  public static class INIResource
  {
    public const string SetupName = "SetupUCS.msi";
  }
}
