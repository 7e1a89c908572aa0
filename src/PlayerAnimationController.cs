// The player's animation state; the animations themselves (art) are not part of this build.
public class PlayerAnimationController
{
    public static bool _IsSkiing;   // skiing down the hill, else standing at home
    public static bool _IsStopped;  // stopped by a fall (set by the run); ResumePlayer lets it go again

    public static void StartSkiing()
    {
        _IsSkiing = true;
        _IsStopped = false;
    }

    public static void ResumePlayer()
    {
        _IsStopped = false;
    }

    public static void ResetAllParameters()
    {
        _IsSkiing = false;
        _IsStopped = false;
    }

    public static void ResetPlayerForHome()
    {
        ResetAllParameters();
    }
}
