/// <summary>
/// Audio slots are numbered 1 to 9, and NumberOfTypes is set one above the highest slot.
/// </summary>
public enum EffexSource
{
    BACKGROUND_MUSIC = 1,
    SFX_LEVEL_1 = 2,
    SFX_LEVEL_2 = 3,
    SFX_LEVEL_3 = 4,
    UI_LEVEL_1 = 5,
    UI_LEVEL_2 = 6,
    UI_LEVEL_3 = 7,
    OTHER_EFFECT_1 = 8,
    OTHER_EFFECT_2 = 9,
    NumberOfTypes = 10

};
