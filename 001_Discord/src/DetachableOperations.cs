/*
 * Plain argument and payload types for client and server operations, plus an attribute that tags a
 * class with a component name and a base type.
 */
using System;

namespace Discord
{
  // Dev
  public class NewClientVersionAvailableArguments
  {
    public bool available { get; set; }
  }


  // User
  public class UpdateUserNameArguments
  {
    public string name;
  }
  public class UpdateUserAvatarArguments
  {
    public string avatar;
  }
  public class UpdateUserLevelArguments
  {
    public int level { get; set; }
  }


  //
  // Events
  //

  // GetEvent
  public class GetEventArguments
  {
    public string id { get; set; }
  }


  /// <summary>
  /// The attribute can be applied at most once to a class and only to classes.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
  public class RPCComponentAttribute : Attribute
  {
    public string Name { get; private set; }
    public Type BaseType {get; private set; }

    public RPCComponentAttribute(string name, Type baseType)
    {
      Name = name;
      BaseType = baseType;
    }
  }


  // Session
  public class SetSessionInfoArguments
  {
    public string sessionId;
    public bool conflictDevices;
    public string[] serverComponentNames;
  }


  //
  // Cloud Storage
  //
  public class CloudStorageMetaInfo
  {
    public long lastSaveTime;
    public bool hasConflict;
  }
}
