/*
 * Difficulty levels go to XML as these names, not numbers, so reordering members keeps saved text
 * readable.
 */
using System.Xml.Serialization;

[System.Serializable]
public enum DifficultyLevel
{
    [XmlEnum(Name = "Easy")] Easy,
    [XmlEnum(Name = "Medium")] Medium,
    [XmlEnum(Name = "Hard")] Hard
}
