/*
 * Tutorial missions are started with a TutorialMissionInfo and checked through CheckMission.
 */
using UnityEngine;

public interface ITutorialMissionHandler
{
    void StartMission(TutorialMissionInfo tutMissionInfo);
    void CheckMission();
};
