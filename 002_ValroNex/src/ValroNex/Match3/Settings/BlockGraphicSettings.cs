/*
 * Serializable pairing of an animal name string with a sprite, set through Unity serialization and
 * exposed only through read-only properties.
 */
using System;
using UnityEngine;
namespace ValroNex.Match3.Settings
{
  [Serializable]
  public class BlockGraphicSettings
  {
    [SerializeField]
    private string animal;
    [SerializeField]
    private Sprite icon;
    public string Animal
    {
      get
      {
        return animal;
      }
    }
    public Sprite Icon
    {
      get
      {
        return icon;
      }
    }
  }
}
