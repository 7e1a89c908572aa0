/*
 * Mount kinds with None at 0 for no mount, ending with Buffalo at 5.
 */
using UnityEngine;

public enum MountType
{
    None = 0,
    Dog,
    Rickshaw,
    Elephant,
    Sheep,
    Buffalo,
};
