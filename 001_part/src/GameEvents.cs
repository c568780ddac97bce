
public enum GameEvents
{
}
