using System;

/// <summary>
/// A holder for one static hook; as a static field it is null until assigned.
/// </summary>
public class PaymentMethodExperiment {

    // Hook for the experiment: told the screen the purchase flow comes from; not set in this build
    public static Action<string> _SetSourceScreenForPaymentMethod;
}
