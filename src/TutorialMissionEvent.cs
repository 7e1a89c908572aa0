/*
 * Mission goals: Collect_Thalis is fixed at 1, so Flaming_Thalis becomes 4.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public enum TutorialMissionEvent
{
    None = 0,
    Collect_Thalis = 1,
    Perform_Jump,
    Collect_Word,
    Flaming_Thalis
}
