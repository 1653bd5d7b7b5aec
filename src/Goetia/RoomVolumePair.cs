using System;

namespace Goetia {
  /// <summary>
  /// Volume of PlayLastingMusicOnce in one room. With volumeGradient, the volume goes from volume
  /// to volumeTo across the room, following the player.
  /// </summary>
  [Serializable]
  public class RoomVolumePair {
    public string room;
    public float volume;
    public bool volumeGradient;
    public float volumeTo;
  }
}
