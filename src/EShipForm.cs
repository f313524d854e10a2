/// <summary>
/// The ship's part shapes; square and triangle are also its tank and jet forms.
/// </summary>
public enum EShipForm
{
	square,
	triangle,
	circle
}
