/// <summary>
/// Subtitles of a movie; touristic_scene_vr keeps one but shows none yet.
/// </summary>
public class Subtitle {
}
