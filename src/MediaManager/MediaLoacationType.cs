
namespace MediaManager {
    /// <summary>
    /// Where a media file is: on this computer or on the portable player's drive.
    /// </summary>
    public enum MediaLoacationType {
        Computer,
        Device
    }
}
