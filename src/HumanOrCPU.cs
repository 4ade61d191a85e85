/// <summary>
/// Two choices, human and CPU, numbered 0 and 1 in this order.
/// </summary>
public enum HumanOrCPU { human, CPU }
