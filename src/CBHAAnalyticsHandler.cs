/// <summary>
/// Logs button presses and screen views through CustomAnalytics.LogCatActLab, tagged 'ButtonPress'
/// or 'Screen' first.
/// </summary>
public class CBHAAnalyticsHandler {

    public static void ReportUIButtonPress(string screen, string button) {
        CustomAnalytics.LogCatActLab("ButtonPress", screen, button);
    }

    public static void ReportScreen(string screen) {
        CustomAnalytics.LogCatActLab("Screen", screen);
    }
}
