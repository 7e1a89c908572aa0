/// <summary>
/// Button kinds numbered from 0, with later members counting up implicitly to 3.
/// </summary>
public enum ButtonType
{
    TELCO = 0,
    FREECHARGE,
    PAYTM,
    PLAY_STORE
}
