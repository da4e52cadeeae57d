/// <summary>
/// Four public strings grouped into one record, with no behavior.
/// </summary>
public class PosTagInfo
{
	public string character;

	public string emotion;

	public string tags;

	public string pose;
}
