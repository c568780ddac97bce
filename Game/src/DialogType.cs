
/// <summary>
/// Declares no named values, so a DialogType exists only through a cast.
/// </summary>
public enum DialogType
{
}
