/// <summary>
/// Push notification ids with explicit values 0 to 5, so reordering members keeps each number.
/// </summary>
public enum PushNotificationIds
{
    None = 0,

    DailyRewards_FirstReminder = 1,
    DailyRewards_SecondReminder = 2,
    DailyRewards_ThirdReminder = 3,

    Update = 4,//New update available
    Tutorial = 5
}
