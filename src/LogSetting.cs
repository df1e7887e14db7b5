/// <summary>
/// Static strings holding a log tag and a hex colour for ad logging.
/// </summary>
public class LogSetting
{
    public static string AdLog = "ADSDK";
    public static string AdLogColor = "FF8500";
}
