using System;

public class TutorialNotificationScheduler {

    // Hooks for a scheduler of the tutorial reminder; not set in this build
    public static Action _ScheduleNotification;
    public static Action _CancelNotification;
}
