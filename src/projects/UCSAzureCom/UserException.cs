using System;

namespace lorrevia.com.Bridge.Common
{
  public class UserException : Exception
  {
    public UserException(string inMessage) : base(inMessage) { }
  }
}
