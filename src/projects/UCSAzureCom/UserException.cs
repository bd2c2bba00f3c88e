/*
 * Signals bad settings content and carries only a message.
 */
using System;

namespace lorrevia.com.Bridge.Common
{
  #region *** UserException ***

  public class UserException : Exception
  {
    public UserException(string inMessage) : base(inMessage) { }
  }

  #endregion
}
