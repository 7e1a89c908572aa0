/// <summary>
/// Achievement identifier strings kept as constants. C# copies const values into the calling code
/// at compile time, so changing one needs every assembly that reads it to be rebuilt.
/// </summary>
public static class GooglePlayGamesConstants
{
    public const string achievement_yo = "YOUR_ACHIEVEMENT_ID_YO";
    public const string achievement_hum = "YOUR_ACHIEVEMENT_ID_HUM";
    public const string achievement_hero = "YOUR_ACHIEVEMENT_ID_HERO";
    public const string achievement_kem_cho = "YOUR_ACHIEVEMENT_ID_KEM_CHO";
    public const string achievement_sannata = "YOUR_ACHIEVEMENT_ID_SANNATA";
    public const string achievement_babu = "YOUR_ACHIEVEMENT_ID_BABU";
    public const string achievement_pappu = "YOUR_ACHIEVEMENT_ID_PAPPU";
    public const string achievement_rang_de = "YOUR_ACHIEVEMENT_ID_RANG_DE";
    public const string achievement_all_is_well = "YOUR_ACHIEVEMENT_ID_ALL_IS_WELL";
    public const string achievement_kai_po_che = "YOUR_ACHIEVEMENT_ID_KAI_PO_CHE";
};
