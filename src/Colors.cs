/// <summary>
/// The board's space colours, numbered 0 to 4 in this order.
/// </summary>
public enum Colors { blue, green, orange, pink, yellow }
