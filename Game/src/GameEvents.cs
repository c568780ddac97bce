
/// <summary>
/// Declares no named values, so a GameEvents value exists only through a cast.
/// </summary>
public enum GameEvents
{
}
