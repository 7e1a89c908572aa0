// The projectile launcher of projectile mode: on or off
public class ProjectileLauncher
{
    private static bool _active;

    public static bool IsActive
    {
        get { return _active; }
    }

    public static void Activate()
    {
        _active = true;
    }

    public static void DeActivate()
    {
        _active = false;
    }
}
