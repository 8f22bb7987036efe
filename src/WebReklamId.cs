/// <summary>
/// Ad unit ids served from the web; randomReklam stays null until one is set.
/// </summary>
public class WebReklamId
{
    public static WebReklamId randomReklam;

    public string iosreward;
    public string andreward;
    public string iosinters;
    public string andinters;
}
