/// <summary>
/// Experiment kinds numbered 0 to 2 in declaration order.
/// </summary>
public enum Experiment
{
    DROP_OFF = 0,
    PAYMENT_METHOD,
    PAYMENT_BUTTON
}
