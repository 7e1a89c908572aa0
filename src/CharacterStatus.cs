/// <summary>
/// Stored as ints, and store code compares against BOUGHT with &gt;=, so the order matters.
/// </summary>
public enum CharacterStatus
{
    NOT_BOUGHT = 0,
    BOUGHT,
    SELECTED,
};
