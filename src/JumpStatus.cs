/// <summary>
/// Jump states: None is 0, and Can_Jump through Jump_Used are numbered 1 to 4.
/// </summary>
public enum JumpStatus
{
    None = 0,
    Can_Jump,
    Mid_Jump,
    InAir_Jump,
    Jump_Used
};
