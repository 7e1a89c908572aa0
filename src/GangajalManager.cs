// The boost (gangajal) count kept in prefs
public class GangajalManager
{
    /// <summary>
    /// The prefs key shared by the read and the write.
    /// </summary>
    static string TOTAL_GANGAJAL = "TOTAL_GANGAJAL";

    public static int GetTotalGangajal()
    {
        return ZPlayerPrefs.GetInt(TOTAL_GANGAJAL);
    }

    public static void AddGangajal(int count)
    {
        // A negative count lowers the total, and each call saves prefs at once.
        ZPlayerPrefs.SetInt(TOTAL_GANGAJAL, GetTotalGangajal() + count);
        ZPlayerPrefs.Save();
    }
}
