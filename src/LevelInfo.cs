/// <summary>
/// Declared by GameController; nothing calls through it.
/// </summary>
public interface LevelInfo
{
}
