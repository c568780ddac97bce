
public enum DialogType
{
}
