using System;

public class DropOffSurveyExperiment {

    // Hook for the experiment: told the screen the purchase flow comes from; not set in this build
    public static Action<string> _SetSourceScreenForDropOffMethod;
}
