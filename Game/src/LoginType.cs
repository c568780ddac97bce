
/// <summary>
/// None is zero, so a default LoginType is None, then Facebook 1 and Guest 2.
/// </summary>
public enum LoginType
{
	None,
	Facebook,
	Guest
}
