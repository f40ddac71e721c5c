/// <summary>
/// Sound switches shown and changed by the pause popup.
/// </summary>
public class GameSystem_Settings
{
    public bool enableAudio;
    public bool enableMusic;
}
