/// <summary>
/// The difficulty levels; the name forms the last part of GetServerMapIsim's room name.
/// </summary>
public enum OyunSeviye
{
    Easy
}
