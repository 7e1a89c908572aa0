using System;

[Serializable]
public class TutorialMissionInfo
{
    public TutorialMissionEvent _Type;
    public int _Count;
    public string _MissionText;          // $C stands for the count left
    public string _MissionCompleteText;
}
